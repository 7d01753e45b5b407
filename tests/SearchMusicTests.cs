/*
 * Checks the music search model taken from SearchMusicTormeraComponent.Instance; the class sits in
 * an xUnit collection so it never runs in parallel with other tests in that collection. Each test
 * clears the synchronization context first, starts a search or an artist search, and polls
 * IsSearching until it drops. Results come back as albums that hold tracks, which in turn hold
 * search results, and some album tracks and covers are filled in later, so tests poll again for
 * those. The remaining tests cover the result filter, how a native hit's processing state shows
 * through the managed result, and title normalization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using BelsaTra.ArtistBrowser;
using ManagedInterfaces;
using SearchMusic;
using Xunit;

namespace CytaRo.Tests
{
    [Collection("Program statics")]
    public class SearchMusicTests
    {
        private readonly SearchMusicDataModel model;

        public SearchMusicTests()
        {
            // No UI thread here: the model then finishes its work on the worker threads.
            SynchronizationContext.SetSynchronizationContext(null);
            model = (SearchMusicDataModel)SearchMusicTormeraComponent.Instance().DataModel;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Unlike a quiet poll, this fails with a timed out message once ten seconds have
            // passed.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(10);
            }
        }

        private List<string> RunSearch(Func<bool> start)
        {
            List<string> seen = new List<string>();
            // Each entry pairs the changed property with the value of IsSearching at that moment,
            // so the list shows when the search started and ended.
            PropertyChangedEventHandler handler = (s, e) => seen.Add(e.PropertyName + "=" + model.IsSearching);
            model.PropertyChanged += handler;
            // start returns whether the search was accepted; a refused search would leave nothing
            // to wait for.
            Assert.True(start());
            WaitFor(() => !model.IsSearching);
            // The handler is removed so later changes do not append to this list.
            model.PropertyChanged -= handler;
            return seen;
        }

        private IAlbum Album(string title)
        {
            return model.Albums.Single(a => a.Album == title);
        }

        private static ITrack Track(IAlbum album, string title)
        {
            return album.Tracks.Single(t => t.Title == title);
        }

        [Fact]
        public void SearchGroupsHitsIntoAlbumsAndTracks()
        {
            List<string> seen = RunSearch(() => model.Search("abba money"));
            // A search raises IsSearching exactly twice: true when it starts and false when it
            // ends.
            Assert.Equal(new[] { "IsSearching=True", "IsSearching=False" }, seen);

            IAlbum arrival = Assert.Single(model.Albums);
            Assert.Equal("ABBA - Arrival", arrival.ToString());
            Assert.Equal(1976, arrival.Year);
            ITrack money = Assert.Single(arrival.Tracks);
            Assert.Equal("ABBA - 06 Money, Money, Money", money.ToString());
            // Two raw hits with different titles are grouped under one track with a cleaned title.
            Assert.Equal(new[] { "06 - Money, Money, Money.mp3", "ABBA -  Money, Money, Money  [HD]" },
                money.SearchResults.Select(r => r.Title));
            // The flat list: the track, then its results.
            Assert.Equal(new object[] { money, money.SearchResults[0], money.SearchResults[1] }, arrival.SearchResults);
        }

        [Fact]
        public void SearchAddsCollectionFilesToTheirTrack()
        {
            RunSearch(() => model.Search("dancing queen"));

            ITrack queen = Track(Album("Arrival"), "Dancing Queen");
            // The track holds its web results plus one file from the music collection, and having
            // that file sets IsTrackInMO.
            Assert.Equal(4, queen.SearchResults.Count);
            Assert.True(queen.IsTrackInMO);
            ISearchResult file = queen.SearchResults.Single(r => r.IsMusicCollectionSearchResult);
            Assert.EndsWith("ABBA - Dancing Queen.mp3", file.Path);
        }

        [Fact]
        public void SearchWithEmptyTextIsRefused()
        {
            bool changed = false;
            PropertyChangedEventHandler handler = (s, e) => changed = true;
            model.PropertyChanged += handler;
            Assert.False(model.Search(""));
            Assert.False(model.SearchForArtist(null));
            model.PropertyChanged -= handler;
            Assert.False(changed);
            Assert.False(model.IsSearching);
        }

        [Fact]
        public void SearchForArtistRetrievesAlbumTracksInBackground()
        {
            // An artist search lists the albums first and their tracks arrive later, so the test
            // waits for the track count.
            RunSearch(() => model.SearchForArtist("bee gees"));

            Assert.Equal(new[] { "Main Course", "Spirits Having Flown" }, model.Albums.Select(a => a.Album).OrderBy(a => a));
            IAlbum spirits = Album("Spirits Having Flown");
            WaitFor(() => spirits.Tracks.Count == 3);
            ITrack tragedy = Track(spirits, "Tragedy");
            Assert.Equal(1, tragedy.SequenceNumber);
            Assert.Equal(3, tragedy.SearchResults.Count);
            Assert.True(tragedy.IsTrackInMO);
            // A track with no sources is still listed, with an empty result list.
            Assert.Empty(Track(spirits, "Love You Inside Out").SearchResults);
            // 3 tracks; Tragedy's 2 sources and collection file, Too Much Heaven's source.
            Assert.Equal(7, spirits.SearchResults.Count);
        }

        [Fact]
        public void AlbumCoverIsFetched()
        {
            RunSearch(() => model.Search("abba waterloo"));
            IAlbum waterloo = Album("Waterloo");
            // Cover reads loading... until the fetch ends; it then holds a path to the image, or
            // an empty string when none was found.
            WaitFor(() => waterloo.Cover != "loading...");
            Assert.EndsWith("B00ABBA001.png", waterloo.Cover);

            RunSearch(() => model.Search("roxette look"));
            IAlbum look = Album("Look Sharp!");
            WaitFor(() => look.Cover != "loading...");
            Assert.Equal("", look.Cover);
        }

        [Fact]
        public void FilterHidesWhatItShould()
        {
            RunSearch(() => model.Search("dancing queen"));
            ITrack queen = Track(Album("Arrival"), "Dancing Queen");
            ISearchResult archive = queen.SearchResults.Single(r => r.Plugin == "MusicArchive");
            ISearchResult radio = queen.SearchResults.Single(r => r.Plugin == "WebRadio");
            ISearchResult video = queen.SearchResults.Single(r => r.IsVideo);
            ISearchResult file = queen.SearchResults.Single(r => r.IsMusicCollectionSearchResult);
            SearchResultFilter filter = new SearchResultFilter();
            Func<ISearchResult[]> shown = () => queen.SearchResults.Where(filter.FilterItem).ToArray();

            // Defaults: audio and video, no collection files.
            Assert.Equal(new[] { archive, radio, video }, shown());
            filter.ShowTracksFromMusicCollection = true;
            Assert.Equal(4, shown().Length);

            filter.MinBitrate = 128;   // bitrate 0 (unknown) passes
            Assert.Equal(new[] { archive, video, file }, shown());
            filter.MinBitrate = 0;

            // Media 1 hides video results and 0 shows only video; 2 is set before the text checks
            // so media no longer narrows them.
            filter.Media = 1;
            Assert.DoesNotContain(video, shown());
            filter.Media = 0;
            Assert.Equal(new[] { video }, shown());
            filter.Media = 2;

            // Text matching ignores case, and setting Text to null lets the item through again.
            filter.Text = "QUEEN";
            Assert.True(filter.FilterItem(queen));
            filter.Text = "waterloo";
            Assert.False(filter.FilterItem(queen));
            filter.Text = null;
            Assert.True(filter.FilterItem(queen));

            // Exact words: every word of ExactText as a whole word, in any order.
            filter.ExactMatch = true;
            // With ExactText unset, exact mode still accepts the track and the result.
            Assert.True(filter.FilterItem(queen));
            Assert.True(filter.FilterItem(radio));
            filter.ExactText = "queen dancing";
            Assert.True(filter.FilterItem(radio));
            filter.ExactText = "danc";
            // A fragment such as danc is not a whole word, so both items are hidden.
            Assert.False(filter.FilterItem(radio));
            Assert.False(filter.FilterItem(queen));
        }

        [Fact]
        public void FilterHidesTracksWithoutResultsOnlyWhenAsked()
        {
            RunSearch(() => model.SearchForArtist("roxette"));
            IAlbum look = Album("Look Sharp!");
            WaitFor(() => look.Tracks.Count == 4);
            SearchResultFilter filter = new SearchResultFilter();
            ITrack empty = Track(look, "Sleeping Single");
            ITrack videoOnly = Track(look, "Listen to Your Heart");

            // Tracks without results show by default, and setting ShowNotAvailableTracks to false
            // hides them.
            Assert.True(filter.FilterItem(empty));
            filter.ShowNotAvailableTracks = false;
            Assert.False(filter.FilterItem(empty));

            // A track shows while one of its results does.
            filter.Media = 0;
            Assert.True(filter.FilterItem(videoOnly));
            // The other track has no video result, so it hides under Media 0.
            Assert.False(filter.FilterItem(Track(look, "The Look")));
        }

        [Fact]
        public unsafe void StateShowsWhereProcessingStopped()
        {
            RunSearch(() => model.Search("rasputin"));
            SearchResult result = (SearchResult)Album("Nightflight to Venus").Tracks[0].SearchResults[0];
            // SMTrackItem.Of reads the native hit behind the result, so writes to it appear in the
            // managed result's properties.
            SMTrackItem hit = SMTrackItem.Of(result.NativeResult);
            Assert.False(result.IsProcessing);
            // Progress is -1 before any processing has been reported.
            Assert.Equal(-1, result.Progress);

            hit.State = ProcessingState.Processing;
            hit.Progress = 40;
            Assert.Equal(ProcessingState.Processing, result.State);
            Assert.Equal(40, result.Progress);
            hit.State = ProcessingState.RetrievingProperties;
            Assert.Equal(ProcessingState.RetrievingProperties, result.State);
            // PreviousStateWithBg holds the state in force before the latest change, moving one
            // step with each write.
            Assert.Equal(ProcessingState.Processing, result.PreviousStateWithBg);
            hit.State = ProcessingState.Error;
            Assert.Equal(ProcessingState.Error, result.State);
            Assert.Equal(ProcessingState.RetrievingProperties, result.PreviousStateWithBg);
            // Status gives the current state as text.
            Assert.Equal("Error", result.Status);
        }

        /// <summary>
        /// Each case pairs an artist and a raw title with the expected clean title: the artist
        /// prefix, track number, extension, live and bracketed tags and a featured-artist tail are
        /// dropped and extra spaces collapse. The artist still matches without its trailing dot or
        /// leading article, and a title by a different artist is left unchanged.
        /// </summary>
        [Theory]
        [InlineData("ABBA", "ABBA - 07 Waterloo (Live).mp3", "Waterloo")]
        [InlineData("ABBA", "06 - Money, Money, Money.mp3", "Money, Money, Money")]
        [InlineData("Boney M.", "Boney M - Rivers of Babylon feat. Frank Farian", "Rivers of Babylon")]
        [InlineData("The Carpenters", "Carpenters -  Yesterday  Once More [HD]", "Yesterday Once More")]
        [InlineData("Roxette", "Eurythmics - Sweet Dreams", "Eurythmics - Sweet Dreams")]
        public void TitleIsNormalizedForItsArtist(string artist, string title, string expected)
        {
            using (TrackNameNormalizer normalizer = new TrackNameNormalizer())
                Assert.Equal(expected, normalizer.NormalizeTrackTitle(artist, title));
        }
    }
}
