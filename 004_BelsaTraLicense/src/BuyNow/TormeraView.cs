namespace BelsaTra.License.BuyNow
{
    /// <summary>
    /// Represents which view of the application is active.
    /// </summary>
    public enum TormeraView
    {
        /// <summary>
        /// These numbers differ from TormeraProductId, e.g. Mediaraptor is 3 here.
        /// </summary>
        Undefined = -1,
        TormeraOne = 0,
        Tunebite = 1,
        Radiotracker = 2,
        Mediaraptor = 3
    }
}
