using SyvoNix;

internal partial class Module1
{
    internal static uint api;
    internal static bool apj;

    internal static uint GetTickCount()
    {
        return (uint)System.Environment.TickCount;
    }

    /// <summary>
    /// Saves the main window's faces into the settings: the music organizer on top, the player
    /// folded away (tabs only), the tabs folded away (player only).
    /// </summary>
    internal static void ctc(bool isMOVisible, bool isMPFolded, bool isTabFolded)
    {
        AppSettings settings = AppSettings.Load();
        settings.IsMOVisible = isMOVisible;
        settings.IsMPFolded = isMPFolded;
        settings.IsTabFolded = isTabFolded;
        settings.Save();
    }
}
