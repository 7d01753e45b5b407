/*
 * Drives the artist browser's data model through its public calls against the default music
 * catalogue and a wishlist store kept in a per-test XML file, then checks the lists it exposes.
 * The constructor builds one model, and Dispose stops it and deletes the wishlist file. The tests
 * cover typed proposals, albums with their tracks, the browser's sort comparers, track filters,
 * discovery lists, wishes and the search hand-off. Wishes are checked on the live items the model
 * already handed out and again through a second WishlistStore opened on the same file, so
 * in-memory state and the saved file are tested together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelsaTra.ArtistBrowser;
using ManagedInterfaces;
using MusicServices;
using Wishlist;
using Xunit;

namespace CytaRo.Tests
{
    public class ArtistBrowserTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own file, and xUnit builds a new instance
        /// for every test, so wishes written in one test do not appear in another.
        /// </summary>
        private readonly string wishlistPath = Path.Combine(Path.GetTempPath(), "CytaRoWishlist" + Guid.NewGuid() + ".xml");
        private readonly DataModelImpl model;

        // Made as WishlistTormeraComponent makes it, with a wishlist file of its own.
        public ArtistBrowserTests()
        {
            model = new DataModelImpl(new ArtistDiscoveryService(MusicCatalogue.Default), new WishlistStore(wishlistPath));
        }

        public void Dispose()
        {
            model.Stop();
            File.Delete(wishlistPath);
        }

        /// <summary>
        /// Flattens artist items to their display strings so whole sequences can be compared with
        /// Assert.Equal.
        /// </summary>
        private static string[] Artists(IEnumerable<ArtistItemInterface> list)
        {
            return list.Select(a => a.ToString()).ToArray();
        }

        [Fact]
        public void ProposalsForATypedPrefixListArtistsThenTitlesUpToTheMaximum()
        {
            // Prefix "r" matches without regard to case, and every artist match comes before any
            // title match. Titles display with their artist in parentheses, while artists display
            // alone.
            model.RetrieveProposals("r", 10);
            Assert.Equal(new[] { "Roxette", "Rasputin (Boney M.)", "Rivers of Babylon (Boney M.)" }, model.ProposalList.Select(p => p.ToString()));
            Assert.True(model.ProposalList[0].IsArtist);
            Assert.False(model.ProposalList[1].IsArtist);

            // A maximum of 2 cuts the same list after one artist and one title, so the cap counts
            // artists and titles together.
            model.RetrieveProposals("R", 2);
            Assert.Equal(new[] { "Roxette", "Rasputin" }, model.ProposalList.Select(p => p.IsArtist ? p.Artist : p.Title));
            // picking a proposal writes the artist, or the title the browser then filters by
            Assert.Equal(0, model.FuzzyComparer.Compare(model.ProposalList[1].Title, ((BelsaTra.RSControls.SearchProposalInterface)model.ProposalList[1]).SearchText));
            Assert.Equal("Roxette", ((BelsaTra.RSControls.SearchProposalInterface)model.ProposalList[0]).SearchText);

            // An empty prefix clears the proposals instead of matching everything.
            model.RetrieveProposals("", 10);
            Assert.Empty(model.ProposalList);
        }

        [Fact]
        public void AnArtistsAlbumsComeWithAllFirstAndTheirTitles()
        {
            // The lookup ignores case, since lower-case input still finds the artist. A synthetic
            // "all" entry comes first with year -1, and its track list holds the tracks of both
            // real albums, so its count is the sum of theirs.
            model.RetrieveAlbums("abba");
            Assert.Equal(new[] { "all", "Waterloo", "Arrival" }, model.AlbumList.Select(a => a.Album));
            AlbumItem all = (AlbumItem)model.AlbumList[0];
            AlbumItem waterloo = (AlbumItem)model.AlbumList[1];
            Assert.Equal(-1, all.Year);
            Assert.Equal(1974, waterloo.Year);
            Assert.Equal("ABBA", waterloo.Artist);
            Assert.Equal(new[] { "Waterloo", "Sitting in the Palmtree", "King Kong Song", "Hasta Manana", "Honey, Honey" }, waterloo.Tracks.Select(t => t.Title));
            Assert.Equal(waterloo.Tracks.Count + ((AlbumItem)model.AlbumList[2]).Tracks.Count, all.Tracks.Count);
            ArtistTitleItemInterface first = waterloo.Tracks[0];
            // The DB and MO flags are set per track: the first track has both and the second has
            // neither.
            Assert.True(first.IsTrackInDB && first.IsTrackInMO);
            Assert.False(waterloo.Tracks[1].IsTrackInDB || waterloo.Tracks[1].IsTrackInMO);

            // An unknown artist still gets the "all" entry, now as the only album.
            model.RetrieveAlbums("Nobody");
            Assert.Equal("all", model.AlbumList.Single().Album);
        }

        /// <summary>
        /// Sorts a copy through the browser's comparer, so the model's own lists keep their order.
        /// </summary>
        private static List<T> Sorted<T>(IEnumerable<T> items, CustomSort sort)
        {
            List<T> list = items.ToList();
            list.Sort((a, b) => sort.Compare(a, b));
            return list;
        }

        [Fact]
        public void TheBrowsersSortsOrderAlbumsByYearAndTracksByTitleIconsAndSequence()
        {
            model.RetrieveAlbums("ABBA");
            CustomSort byYear = new CytaRo.ArtistBrowser.SortAlbumsByYear();
            // In the first direction the two real albums come in one order, and switching
            // direction reverses only them; "all" stays on top either way.
            Assert.Equal(new[] { "all", "Arrival", "Waterloo" }, Sorted(model.AlbumList, byYear).Select(a => a.Album));
            byYear.SwitchSortDirection();
            Assert.Equal(new[] { "all", "Waterloo", "Arrival" }, Sorted(model.AlbumList, byYear).Select(a => a.Album));

            // Feeding the tracks in reverse means each sort has to reorder them rather than pass
            // on the catalogue's order. Reverse is deferred, so each Sorted call enumerates a
            // fresh reversed sequence.
            IEnumerable<ArtistTitleItemInterface> tracks = ((AlbumItem)model.AlbumList[2]).Tracks.Reverse();
            Assert.Equal("Dancing Queen", Sorted(tracks, new CytaRo.ArtistBrowser.SortTracksByTitle())[0].Title);
            // The gap at 4 shows the sort uses the stored sequence numbers, not the tracks'
            // positions.
            Assert.Equal(new ushort[] { 1, 2, 3, 5, 6 }, Sorted(tracks, new CytaRo.ArtistBrowser.SortTitlesOfAlbumBySequenceNumber()).Select(t => t.SequenceNumber));
            // the icon sorts put tracks with the icon first, then by title
            Assert.Equal(new[] { "Dancing Queen", "Knowing Me, Knowing You", "Money, Money, Money" },
                Sorted(tracks, new CytaRo.ArtistBrowser.SortTracksByDBIcon()).Take(3).Select(t => t.Title));
            Assert.Equal(new[] { "Dancing Queen", "Knowing Me, Knowing You" },
                Sorted(tracks, new CytaRo.ArtistBrowser.SortTracksByMOIcon()).Take(2).Select(t => t.Title));
        }

        [Fact]
        public void TheTrackListFiltersByTextByFuzzyTitleAndResets()
        {
            // No filter has been applied yet, so this is the full count that Reset must restore.
            int all = model.TrackList.Count;
            model.Filter("queen");
            Assert.Equal("Dancing Queen", model.TrackList.Single().Title);
            // FilterTitles matches fuzzily: lower case and a trailing "!" still find exactly one
            // track.
            model.FilterTitles("the look!");
            Assert.Equal("Roxette", model.TrackList.Single().Artist);
            model.Reset();
            Assert.Equal(all, model.TrackList.Count);
            Assert.True(all > 20);
        }

        [Fact]
        public void DiscoveryListsGiveSimilarArtistsGenresTopArtistsHistoryAndCollection()
        {
            ArtistViewControlDataModel view = model.ArtistViewControlModel;
            view.RetrieveSimilarArtists(new List<string> { "ABBA", "Roxette" }, 100);
            // most seen first, neither given artist
            Assert.Equal(new[] { "Bee Gees", "Boney M.", "Eurythmics", "The Carpenters" }, Artists(view.SimilarArtists));
            // With no artists given, similar artists fall back to the top artists, cut to the
            // maximum of 2.
            view.RetrieveSimilarArtists(new List<string>(), 2);
            Assert.Equal(new[] { "ABBA", "Bee Gees" }, Artists(view.SimilarArtists));
            Assert.Equal(Artists(view.TopArtists).Take(2), Artists(view.SimilarArtists));

            // The genre name matches in lower case, and the cap of 1000 is never reached. An empty
            // genre falls back to the whole top-artist list.
            view.RetrieveArtistsByGenre("soft rock", 1000);
            Assert.Equal(new[] { "Bee Gees", "The Carpenters" }, Artists(view.GenreArtists));
            view.RetrieveArtistsByGenre("", 1000);
            Assert.Equal(Artists(view.TopArtists), Artists(view.GenreArtists));
            // The genre list starts with a TopTen entry ahead of the catalogue's genres.
            Assert.Equal("TopTen", view.Genres[0].Name);
            Assert.Contains(view.Genres, g => g.Name == "Synth Pop");
            Assert.Equal(98, model.GetArtistMaxAppearance());

            // History accepts both names and artist items. The repeat in lower case leaves one
            // entry for that artist, spelled as last given, so three calls give two entries.
            view.AddArtistSearchKeyword("ABBA");
            view.AddArtistSearchKeyword(view.TopArtists[1]);
            view.AddArtistSearchKeyword("abba");
            Assert.Equal(new[] { "abba", "Bee Gees" }, Artists(view.ArtistHistory));

            Assert.Equal(new[] { "ABBA", "Bee Gees", "Roxette" }, Artists(view.ArtistCollection));
        }

        private class Listener : IWishlistChangedListener
        {
            /// <summary>
            /// Counts wishlist-changed notices, so the test can tell which store's changes reach
            /// this listener.
            /// </summary>
            public int Calls;
            public void UpdateAfterWishlistChanged() { Calls++; }
        }

        [Fact]
        public void WishesSetIsWishedTellTheListenersAndSurviveAReload()
        {
            Listener listener = new Listener();
            model.RetrieveAlbums("ABBA");
            ArtistItemInterface abba = model.ArtistViewControlModel.TopArtists[0];
            ArtistTitleItemInterface waterloo = ((AlbumItem)model.AlbumList[1]).Tracks[0];

            // Wishing by name updates items already fetched: the top-artist item, the album track
            // and the same track inside the "all" album all turn wished without being fetched
            // again.
            model.TriggerArtistWish("ABBA");
            model.TriggerTrackWish("ABBA", "Waterloo");
            Assert.True(abba.IsWished && waterloo.IsWished);
            Assert.True(((AlbumItem)model.AlbumList[0]).Tracks.First(t => t.Title == "Waterloo").IsWished);

            // A second store over the same file reads what the model saved. Lookups ignore case in
            // both artist and title, and an artist wish is stored with an empty title.
            WishlistStore reloaded = new WishlistStore(wishlistPath);
            Assert.True(reloaded.Contains(WishlistStore.Artist, "abba", ""));
            Assert.True(reloaded.Contains(WishlistStore.Track, "ABBA", "waterloo"));

            // one unwished item: all are added; all wished: all are removed
            reloaded.AddListener(listener);
            ArrayList items = new ArrayList { abba, model.AlbumList[1] };
            // The album is still unwished, so this first call wishes both items.
            model.TriggerWishes(items);
            Assert.True(model.AlbumList[1].IsWished);
            // Now both are wished, so both are removed. The track wished by name stays wished,
            // because unwishing its album does not clear its own wish.
            model.TriggerWishes(items);
            Assert.False(abba.IsWished || model.AlbumList[1].IsWished);
            Assert.True(waterloo.IsWished);
            Assert.Equal(0, listener.Calls);
            // the "all" album is never wished
            model.TriggerWishes(new ArrayList { model.AlbumList[0] });
            Assert.False(model.AlbumList[0].IsWished || new WishlistStore(wishlistPath).Contains(WishlistStore.Album, "ABBA", "all"));
            reloaded.Add(WishlistStore.Album, "ABBA", "Arrival");
            Assert.Equal(1, listener.Calls);
        }

        [Fact]
        public void TriggerSearchHandsArtistsAndTracksToTheProgramsSearch()
        {
            List<string> searches = new List<string>();
            // The model runs no search itself; it calls these delegates, which the test replaces
            // so that each call is recorded.
            model.SearchForArtist = artist => searches.Add("artist " + artist);
            model.SearchForTracks = track => searches.Add("tracks " + track);
            model.RetrieveAlbums("Roxette");
            model.TriggerSearch(model.ArtistViewControlModel.TopArtists[0]);
            model.TriggerSearch(((AlbumItem)model.AlbumList[1]).Tracks[0]);
            // An album item and null produce no call, so only the artist and the track are logged.
            // A track search passes the artist and the title joined by a space.
            model.TriggerSearch(model.AlbumList[1]);
            model.TriggerSearch(null);
            Assert.Equal(new[] { "artist ABBA", "tracks Roxette The Look" }, searches);
        }

        [Fact]
        public void TheFuzzyComparerIgnoresCasePunctuationDiacriticsAndALeadingThe()
        {
            // Zero means the strings count as equal. The "Theme" case shows that only a whole
            // leading word "The" is dropped, not its letters at the start of a longer word.
            FuzzyStringComparer fuzzy = model.FuzzyComparer;
            Assert.Equal(0, fuzzy.Compare("The Carpenters", "carpenters"));
            Assert.Equal(0, fuzzy.Compare("Boney M.", "boney m"));
            Assert.Equal(0, fuzzy.Compare("AC/DC", "acdc"));
            Assert.Equal(0, fuzzy.Compare("Motörhead", "MOTORHEAD"));
            Assert.NotEqual(0, fuzzy.Compare("Theme", "me"));
            Assert.NotEqual(0, fuzzy.Compare("ABBA", "Bee Gees"));
        }
    }
}
