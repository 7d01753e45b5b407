using System.Collections;
using System.Collections.ObjectModel;
using BelsaTra.Wishlist;

namespace BelsaTra.Wishlist
{
    /// <summary>
    /// An item of the artist browser's lists that can be on the wishlist.
    /// </summary>
    public interface WishableInterface
    {
        bool IsWished { get; }
    }
}

namespace ManagedInterfaces
{
    /// <summary>
    /// Told, in the order of registration, after the wishlist changed.
    /// </summary>
    public interface IWishlistChangedListener
    {
        void UpdateAfterWishlistChanged();
    }
}

namespace BelsaTra.ArtistBrowser
{
    /// <summary>
    /// An artist of the discovery lists; ToString gives the name.
    /// </summary>
    public interface ArtistItemInterface : WishableInterface
    {
        string Artist { get; }
    }

    /// <summary>
    /// An album of an artist; the album named "all" stands for all the artist's tracks.
    /// </summary>
    public interface AlbumItemInterface : WishableInterface
    {
        string Album { get; }
        string Artist { get; }
        /// <summary>-1 = unknown.</summary>
        short Year { get; }
    }

    /// <summary>
    /// A track of an artist.
    /// </summary>
    public interface ArtistTitleItemInterface : WishableInterface
    {
        string Artist { get; }
        string Title { get; }
        /// <summary>Position on its album, 0 = none.</summary>
        ushort SequenceNumber { get; }
        /// <summary>The search back end knows sources of the track.</summary>
        bool IsTrackInDB { get; }
        /// <summary>The track is in the user's music collection.</summary>
        bool IsTrackInMO { get; }
    }

    public interface GenreItemInterface
    {
        string Name { get; }
    }

    /// <summary>
    /// A proposal for the typed text: an artist, or a title of an artist.
    /// </summary>
    public interface SearchProposalItemInterface
    {
        bool IsArtist { get; }
        string Artist { get; }
        string Title { get; }
    }

    /// <summary>
    /// The artist browser's data model.
    /// </summary>
    public interface DataModelInterface
    {
        ArtistViewControlDataModel ArtistViewControlModel { get; }
        int GetArtistMaxAppearance();
        FuzzyStringComparer FuzzyComparer { get; }

        /// <summary>The albums of the artist last retrieved, "all" first.</summary>
        ObservableCollection<AlbumItemInterface> AlbumList { get; }
        /// <summary>The tracks of the "Artists and tracks" list, as Filter, FilterTitles and Reset leave it.</summary>
        ObservableCollection<ArtistTitleItemInterface> TrackList { get; }
        /// <summary>The proposals of the last RetrieveProposals.</summary>
        ObservableCollection<SearchProposalItemInterface> ProposalList { get; }

        void RetrieveProposals(string text, int maxCount);
        void RetrieveAlbums(string artist);
        void Filter(string text);
        void FilterTitles(string title);
        void Reset();
        void RefreshMusicCollection();

        void TriggerArtistWish(string artist);
        void TriggerTrackWish(string artist, string title);
        /// <summary>Adds all items to the wishlist if one is not wished, else removes them all; the "all" album is passed over.</summary>
        void TriggerWishes(IList items);
        /// <summary>Hands an artist or a track to the program's search; anything else does nothing.</summary>
        void TriggerSearch(object item);

        void IncrementUsageStatisticsReport(string name, int count);
        void Stop();
    }
}
