using System.ComponentModel;

namespace ManagedInterfaces
{
    /// <summary>
    /// The main window's buttons whose clicks go to the kernel.
    /// </summary>
    public enum EButtonId
    {
        EBI_PPQ,
        EBI_SWITCH_SKIN,
        EBI_BUY_NOW,
        EBI_OPTIONS,
        EBI_STOP_ALL,
        EBI_ARTEFACT_UPDATE,
        EBI_HELP
    }

    /// <summary>
    /// What the close button does; ECBA_NOT_SET (0) asks the user.
    /// </summary>
    public enum ECloseButtonAction
    {
        ECBA_NOT_SET = 0,
        ECBA_EXIT,
        ECBA_MINIMIZE
    }

    /// <summary>
    /// The main window's way to the kernel.
    /// </summary>
    public interface IWpfGuiEventsHandler : INotifyPropertyChanged
    {
        void OnButtonClicked(EButtonId id, int x, int y);
        void SaveAppWindowState(bool isMOVisible, bool isMPFolded, bool isTabFolded);
        ECloseButtonAction CloseButtonAction { get; set; }
        bool IsStopAllEnabled { get; }
    }
}
