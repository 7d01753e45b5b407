/*
 * Holds the artist view's lists as long-lived observable collections that are refilled in place
 * from the discovery service. Every artist item is made through NewItem, which sets its wish state
 * before the item enters a list. The model registers with the wishlist on construction and
 * refreshes every artist list on each change notice. Stop must be called to unregister it. The
 * genre list is filled only once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ManagedInterfaces;
using MusicServices;
using Wishlist;

namespace BelsaTra.ArtistBrowser
{
    /// <summary>
    /// The discovery lists of the artist view: top artists, similar artists, last searches,
    /// artists of a genre (with the genres) and the artists of the user's collection.
    /// </summary>
    public class ArtistViewControlDataModel : IWishlistChangedListener
    {
        /// <summary>
        /// The service every list is filled from; it is shared with DataModelImpl.
        /// </summary>
        private readonly ArtistDiscoveryService discovery;
        private readonly WishlistStore wishlist;
        private readonly ObservableCollection<ArtistItemInterface> topArtists = new ObservableCollection<ArtistItemInterface>();
        private readonly ObservableCollection<ArtistItemInterface> similarArtists = new ObservableCollection<ArtistItemInterface>();
        private readonly ObservableCollection<ArtistItemInterface> artistHistory = new ObservableCollection<ArtistItemInterface>();
        private readonly ObservableCollection<ArtistItemInterface> genreArtists = new ObservableCollection<ArtistItemInterface>();
        private readonly ObservableCollection<ArtistItemInterface> artistCollection = new ObservableCollection<ArtistItemInterface>();
        /// <summary>
        /// All six collections live as long as the model; methods clear and refill them rather than
        /// replace them, so bindings to the properties stay valid.
        /// </summary>
        private readonly ObservableCollection<GenreItemInterface> genres = new ObservableCollection<GenreItemInterface>();

        public ArtistViewControlDataModel(ArtistDiscoveryService discovery, WishlistStore wishlist)
        {
            this.discovery = discovery;
            this.wishlist = wishlist;
            // Registered before any list is filled; the change handler walks whatever the lists
            // hold at that moment, including empty lists.
            wishlist.AddListener(this);
            // An empty genre asks the service for the top artists (see RetrieveArtistsByGenre),
            // capped here at 100.
            Fill(topArtists, discovery.GetArtistsByGenre("", 100));
            // "TopTen" first: the views ask for it as the top artists
            genres.Add(new GenreItem("TopTen"));
            foreach (string genre in discovery.GetGenres())
                genres.Add(new GenreItem(genre));
            // Fills ArtistCollection from the collection artists, so every list except the
            // similar, history and genre lists is filled after construction.
            RefreshMusicCollection();
        }

        public ObservableCollection<ArtistItemInterface> TopArtists { get { return topArtists; } }
        public ObservableCollection<ArtistItemInterface> SimilarArtists { get { return similarArtists; } }
        /// <summary>The searched artists, newest first, each once.</summary>
        public ObservableCollection<ArtistItemInterface> ArtistHistory { get { return artistHistory; } }
        public ObservableCollection<ArtistItemInterface> GenreArtists { get { return genreArtists; } }
        public ObservableCollection<ArtistItemInterface> ArtistCollection { get { return artistCollection; } }
        public ObservableCollection<GenreItemInterface> Genres { get { return genres; } }

        public int GetArtistMaxAppearance()
        {
            return discovery.GetMaxAppearance();
        }

        /// <summary>Up to max artists similar to the given ones into SimilarArtists; none given: the top artists.</summary>
        public void RetrieveSimilarArtists(List<string> artists, int max)
        {
            Fill(similarArtists, discovery.GetSimilarArtists(artists, max));
        }

        /// <summary>Up to max artists of the genre into GenreArtists; "": the top artists.</summary>
        public void RetrieveArtistsByGenre(string genre, int max)
        {
            Fill(genreArtists, discovery.GetArtistsByGenre(genre, max));
        }

        public void AddArtistSearchKeyword(ArtistItemInterface artist)
        {
            AddArtistSearchKeyword(artist.Artist);
        }

        /// <summary>Puts the keyword first in ArtistHistory, dropping an earlier entry of the same name.</summary>
        public void AddArtistSearchKeyword(string keyword)
        {
            // Walks backwards so RemoveAt does not shift entries that are still to be checked. The
            // comparison ignores case: with history [ABBA, Queen] and keyword "queen", index 1 is
            // removed, and the insert below gives [queen, ABBA], keeping the keyword's own casing.
            for (int i = artistHistory.Count - 1; i >= 0; i--)
                if (String.Equals(artistHistory[i].Artist, keyword, StringComparison.OrdinalIgnoreCase))
                    artistHistory.RemoveAt(i);
            // The appearance count is looked up anew for each insert rather than taken from the
            // removed entry.
            artistHistory.Insert(0, NewItem(keyword, discovery.GetAppearanceCount(keyword)));
        }

        public void RefreshMusicCollection()
        {
            // Cleared first, so a refresh with no collection artists leaves the list empty.
            artistCollection.Clear();
            foreach (string artist in discovery.GetCollectionArtists())
                artistCollection.Add(NewItem(artist, discovery.GetAppearanceCount(artist)));
        }

        public void UpdateAfterWishlistChanged()
        {
            // Genres are left out because they carry no wish. The cast to ArtistBrowserItem holds
            // because every item in these lists is an ArtistItem made by NewItem; an item of
            // another type would throw InvalidCastException.
            foreach (ObservableCollection<ArtistItemInterface> list in new[] { topArtists, similarArtists, artistHistory, genreArtists, artistCollection })
                foreach (ArtistBrowserItem item in list)
                    item.UpdateWish(wishlist);
        }

        /// <summary>
        /// Called from DataModelImpl.Stop, which unregisters its own listener first.
        /// </summary>
        internal void Stop()
        {
            wishlist.RemoveListener(this);
        }

        /// <summary>
        /// Replaces the list's contents with the service's artists, in the service's order.
        /// </summary>
        private void Fill(ObservableCollection<ArtistItemInterface> list, List<CatalogueArtist> artists)
        {
            list.Clear();
            foreach (CatalogueArtist artist in artists)
                list.Add(NewItem(artist.Name, artist.Appearances));
        }

        /// <summary>
        /// Wish state is set before the caller adds the item, so a bound view never shows a stale
        /// flag for a new item.
        /// </summary>
        private ArtistItem NewItem(string name, int appearanceCount)
        {
            ArtistItem item = new ArtistItem(name, appearanceCount);
            item.UpdateWish(wishlist);
            return item;
        }
    }
}
