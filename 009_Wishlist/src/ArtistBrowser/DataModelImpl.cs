/*
 * The artist browser's main data model over the discovery service and the wishlist. It owns the
 * artist view's model and builds every album and track item through NewAlbum and NewTrack, which
 * set each item's wish state. Wish triggers only change the WishlistStore. The store's change
 * notice then reaches UpdateAfterWishlistChanged, which refreshes the flags of the albums, their
 * tracks and the track list. Search requests leave the model through the SearchForArtist and
 * SearchForTracks delegates, which stay null until the caller sets them. Stop unregisters both
 * models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ManagedInterfaces;
using MusicServices;
using Wishlist;

namespace BelsaTra.ArtistBrowser
{
    /// <summary>
    /// The artist browser's data model over the discovery service and the wishlist: proposals,
    /// an artist's albums and titles, the track list, wishes and the discovery lists.
    /// </summary>
    public class DataModelImpl : DataModelInterface, IWishlistChangedListener
    {
        private readonly ArtistDiscoveryService discovery;
        private readonly WishlistStore wishlist;
        /// <summary>
        /// Created here with the same service and wishlist, and stopped by Stop.
        /// </summary>
        private readonly ArtistViewControlDataModel artistViewControlModel;
        /// <summary>
        /// One instance, used by FilterTitles and handed out through FuzzyComparer, so both compare
        /// names the same way.
        /// </summary>
        private readonly FuzzyStringComparer fuzzyComparer = new FuzzyStringComparer();
        private readonly ObservableCollection<AlbumItemInterface> albumList = new ObservableCollection<AlbumItemInterface>();
        private readonly ObservableCollection<ArtistTitleItemInterface> trackList = new ObservableCollection<ArtistTitleItemInterface>();
        private readonly ObservableCollection<SearchProposalItemInterface> proposalList = new ObservableCollection<SearchProposalItemInterface>();
        /// <summary>
        /// Counters keyed by name, summed by IncrementUsageStatisticsReport.
        /// </summary>
        private readonly Dictionary<string, int> usageStatistics = new Dictionary<string, int>();

        public DataModelImpl(ArtistDiscoveryService discovery, WishlistStore wishlist)
        {
            this.discovery = discovery;
            this.wishlist = wishlist;
            // The view model's constructor registers with the wishlist before the next line does,
            // so the view model is notified first.
            artistViewControlModel = new ArtistViewControlDataModel(discovery, wishlist);
            wishlist.AddListener(this);
            // Starts TrackList with every track the service returns for an empty containment text.
            Reset();
        }

        /// <summary>Set by the kernel to MainWnd.searchForArtist.</summary>
        public Action<string> SearchForArtist { get; set; }
        /// <summary>Set by the kernel to MainWnd.searchForTracks.</summary>
        public Action<string> SearchForTracks { get; set; }

        public ArtistViewControlDataModel ArtistViewControlModel { get { return artistViewControlModel; } }
        public FuzzyStringComparer FuzzyComparer { get { return fuzzyComparer; } }
        public ObservableCollection<AlbumItemInterface> AlbumList { get { return albumList; } }
        public ObservableCollection<ArtistTitleItemInterface> TrackList { get { return trackList; } }
        public ObservableCollection<SearchProposalItemInterface> ProposalList { get { return proposalList; } }
        /// <summary>The counters IncrementUsageStatisticsReport keeps, by name.</summary>
        public IDictionary<string, int> UsageStatistics { get { return usageStatistics; } }

        public int GetArtistMaxAppearance()
        {
            return discovery.GetMaxAppearance();
        }

        /// <summary>Up to maxCount proposals for the typed prefix: artists first, then titles.</summary>
        public void RetrieveProposals(string text, int maxCount)
        {
            proposalList.Clear();
            // Null or empty text leaves the proposal list empty without calling the service.
            if (String.IsNullOrEmpty(text))
                return;
            foreach (CatalogueArtist artist in discovery.GetArtistsStartingWith(text, maxCount))
                proposalList.Add(new SearchProposalItem(true, artist.Name, ""));
            // The titles get only the budget the artists left. For example, with maxCount 10 and 4
            // artists found, up to 6 titles are asked for.
            foreach (CatalogueTrack track in discovery.GetTracksStartingWith(text, maxCount - proposalList.Count))
                proposalList.Add(new SearchProposalItem(false, track.Album.Artist, track.Title));
        }

        /// <summary>The "all" album, holding every track of the artist, then the artist's albums.</summary>
        public void RetrieveAlbums(string artist)
        {
            albumList.Clear();
            List<CatalogueAlbum> albums = discovery.GetAlbums(artist);
            // The "all" album takes the artist spelling of the first album when there is one,
            // otherwise the name passed in. Its year is -1 (unknown) and its cover is "all".
            AlbumItem all = NewAlbum(albums.Count > 0 ? albums[0].Artist : artist, "all", -1, "all");
            List<AlbumItem> items = new List<AlbumItem>();
            foreach (CatalogueAlbum album in albums)
            {
                AlbumItem item = NewAlbum(album.Artist, album.Title, album.Year, "");
                foreach (CatalogueTrack track in album.Tracks)
                {
                    // Separate items are made for the album and for "all", so the same track
                    // appears as two objects, and both get refreshed on a wishlist change.
                    item.Tracks.Add(NewTrack(track));
                    all.Tracks.Add(NewTrack(track));
                }
                items.Add(item);
            }
            // The albums are built completely before any goes into AlbumList, with "all" first and
            // the rest in the service's order.
            albumList.Add(all);
            foreach (AlbumItem item in items)
                albumList.Add(item);
        }

        /// <summary>The tracks whose artist or title contains text.</summary>
        public void Filter(string text)
        {
            SetTracks(discovery.GetTracksContaining(text));
        }

        /// <summary>The tracks whose title is the same as title to the fuzzy comparer.</summary>
        public void FilterTitles(string title)
        {
            // Loads every track and keeps those whose title equals the given one once both are
            // simplified. For example, a title of "The Beatles!" matches a search for "beatles".
            SetTracks(discovery.GetTracksContaining("").FindAll(t => fuzzyComparer.Compare(t.Title, title) == 0));
        }

        /// <summary>All tracks.</summary>
        public void Reset()
        {
            SetTracks(discovery.GetTracksContaining(""));
        }

        public void RefreshMusicCollection()
        {
            artistViewControlModel.RefreshMusicCollection();
        }

        public void TriggerArtistWish(string artist)
        {
            // Only adds to the store. The store's change notice then updates the IsWished flags of
            // the matching items.
            wishlist.Add(WishlistStore.Artist, artist, "");
        }

        public void TriggerTrackWish(string artist, string title)
        {
            wishlist.Add(WishlistStore.Track, artist, title);
        }

        public void TriggerWishes(IList items)
        {
            // Objects that are not wish items, such as genres or proposals, are skipped, and so is
            // the "all" album.
            List<ArtistBrowserItem> wishes = new List<ArtistBrowserItem>();
            foreach (object item in items)
                if (item is ArtistBrowserItem && !(item is AlbumItemInterface && ((AlbumItemInterface)item).Album == "all"))
                    wishes.Add((ArtistBrowserItem)item);
            // A mixed selection is added as a whole: with one item wished and one not, both are
            // added. Only a fully wished selection is removed. An empty selection does nothing.
            bool add = wishes.Exists(w => !w.IsWished);
            foreach (ArtistBrowserItem wish in wishes)
            {
                if (add)
                    wishlist.Add(wish.WishKind, wish.WishArtist, wish.WishTitle);
                else
                    wishlist.Remove(wish.WishKind, wish.WishArtist, wish.WishTitle);
            }
        }

        /// <summary>An artist goes to SearchForArtist, a track to SearchForTracks as "artist title".</summary>
        public void TriggerSearch(object item)
        {
            // Artists are checked first. If the matching delegate has not been set, the item is
            // ignored.
            if (item is ArtistItemInterface && SearchForArtist != null)
                SearchForArtist(((ArtistItemInterface)item).Artist);
            else if (item is ArtistTitleItemInterface && SearchForTracks != null)
                SearchForTracks(((ArtistTitleItemInterface)item).Artist + " " + ((ArtistTitleItemInterface)item).Title);
        }

        public void IncrementUsageStatisticsReport(string name, int count)
        {
            // TryGetValue leaves current at 0 for a new name. For example, calls of ("x", 2) and
            // then ("x", 3) store 2 and then 5.
            int current;
            usageStatistics.TryGetValue(name, out current);
            usageStatistics[name] = current + count;
        }

        /// <summary>The wishlist no longer tells this model (it saves each change itself).</summary>
        public void Stop()
        {
            // This model is unregistered first, then the view model.
            wishlist.RemoveListener(this);
            artistViewControlModel.Stop();
        }

        public void UpdateAfterWishlistChanged()
        {
            // The casts hold because every album and track in these lists comes from NewAlbum and
            // NewTrack. The "all" album's own flag is looked up too, although TriggerWishes never
            // wishes it.
            foreach (AlbumItem album in albumList)
            {
                album.UpdateWish(wishlist);
                foreach (ArtistTitleItem track in album.Tracks)
                    track.UpdateWish(wishlist);
            }
            foreach (ArtistTitleItem track in trackList)
                track.UpdateWish(wishlist);
        }

        /// <summary>
        /// Replaces the list's contents in the service's order, and each item's wish state is set
        /// as it is made.
        /// </summary>
        private void SetTracks(List<CatalogueTrack> tracks)
        {
            trackList.Clear();
            foreach (CatalogueTrack track in tracks)
                trackList.Add(NewTrack(track));
        }

        private AlbumItem NewAlbum(string artist, string album, short year, string cover)
        {
            AlbumItem item = new AlbumItem(artist, album, year, cover);
            item.UpdateWish(wishlist);
            return item;
        }

        private ArtistTitleItem NewTrack(CatalogueTrack track)
        {
            // IsTrackInDB is true when the catalogue lists at least one source for the track;
            // IsTrackInMO comes from the collection lookup.
            ArtistTitleItem item = new ArtistTitleItem(track.Album.Artist, track.Title, track.Sequence,
                track.Sources.Count > 0, discovery.IsInCollection(track.Album.Artist, track.Title));
            item.UpdateWish(wishlist);
            return item;
        }
    }
}
