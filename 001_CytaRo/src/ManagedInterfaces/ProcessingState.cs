namespace ManagedInterfaces
{
    /// <summary>
    /// Where the work on one search result stands. Error is negative: states below 0 never get a
    /// background (SearchResult.UpdatePreviousStateWithBg).
    /// </summary>
    public enum ProcessingState
    {
        Error = -1,
        None = 0,
        Processing,
        RetrievingProperties,
        WaitingUpdatingBitrate
    }
}
