namespace BelsaTra.License.BuyNow
{
    /// <summary>
    /// Product IDs known by the servers.
    /// </summary>
    internal enum TormeraProductId
    {
        /// <summary>
        /// These numbers differ from TormeraView, e.g. Mediaraptor is 8 here.
        /// </summary>
        Undefined = -1,
        TormeraOne = 1,
        Tunebite = 2,
        Radiotracker = 3,
        Mediaraptor = 8
    }
}
