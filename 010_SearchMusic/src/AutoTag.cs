namespace AutoTag
{
    /// <summary>
    /// Receives the cover found for an album: an image path, or "" when there is none.
    /// </summary>
    public delegate void CoverResultDelegate(string cover);

    /// <summary>
    /// The auto-tagger component as the search results see it.
    /// </summary>
    public interface IAutoTagger
    {
        /// <summary>
        /// Looks up the cover of the album with that Amazon id and hands it to the callback later.
        /// </summary>
        void GetCoverAsynchronously(string amazonId, CoverResultDelegate coverResult);
    }
}
