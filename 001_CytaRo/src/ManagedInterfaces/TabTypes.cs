namespace ManagedInterfaces
{
    /// <summary>
    /// The main window's tabs. TT_UNDEFINED (0) stands for every tab that has no WPF view; the
    /// artist browser's Discovery is the search tab.
    /// </summary>
    public enum TabTypes
    {
        TT_UNDEFINED = 0,
        TT_SEARCH,
        TT_PODCASTS,
        TT_CONVERT,
        RecordedArtists,
        Discovery = TT_SEARCH
    }
}
