/*
 * Search and SearchForArtist both go through Start. Start refuses a call while a search is
 * running, then clears the previous albums and results. It builds the new albums on a thread-pool
 * task and posts their insertion back through OnModelThread. Every result made, whether by a hit
 * search or by an album's background track retrieval, is recorded under a lock in results. That
 * lets ClearResults free the native track items and dispose the results before the next search,
 * and lets LicenceChanged refresh their state. An artist search adds empty albums first and lets
 * each album fill its tracks through RetrieveAlbumTracks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using AutoTag;
using MusicServices;

namespace SearchMusic
{
    /// <summary>
    /// The search tab's data model. A search runs on the search back end off the calling thread;
    /// each hit becomes a SearchResult (a collection file a MusicCollectionSearchResult), gets its
    /// title normalized and goes under the track of that artist and title, inside the album the
    /// back end names. An artist search lists the artist's albums and retrieves their tracks in
    /// the background. Albums fetch their covers. IsSearching and the albums change on the thread
    /// that made the model.
    /// </summary>
    public sealed class SearchMusicDataModel : ISearchMusicDataModel
    {
        private readonly DataModelAttributes attributes;
        private readonly TrackNameNormalizer normalizer;
        private readonly MusicOrganizer musicOrganizer;
        private readonly IAutoTagger autoTagger;
        /// <summary>
        /// Captured at construction. When the model is created on a thread without a
        /// synchronization context, this is null and OnModelThread runs actions directly on the
        /// calling thread.
        /// </summary>
        private readonly SynchronizationContext context;
        private readonly ObservableCollection<IAlbum> albums = new ObservableCollection<IAlbum>();
        private readonly SearchResultFilter filter = new SearchResultFilter();
        /// <summary>Every result made since the last clear, freed on the next one.</summary>
        private readonly List<ISearchResult> results = new List<ISearchResult>();
        private bool isSearching;

        public unsafe SearchMusicDataModel()
        {
            // Taken first, so it is the context of the thread that runs the constructor.
            context = SynchronizationContext.Current;
            attributes = new DataModelAttributes(CProxyToSearchMusicNativeBusinessLogic.Create(MusicCatalogue.Default));
            normalizer = new TrackNameNormalizer();
            musicOrganizer = new MusicOrganizer(MusicCatalogue.Default, Environment.GetFolderPath(Environment.SpecialFolder.MyMusic));
            autoTagger = new CoverService(CoverService.DefaultFolder);
            SearchResult.LoadListOfBitmaps();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSearching
        {
            get { return isSearching; }
            // Private: only Start and its posted completion change it, and both run on the model
            // thread when a context exists.
            private set
            {
                if (isSearching != value)
                {
                    isSearching = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsSearching"));
                }
            }
        }

        public ObservableCollection<IAlbum> Albums
        {
            get { return albums; }
        }

        public SearchResultFilter Filter
        {
            get { return filter; }
        }

        /// <summary>
        /// Returns false without searching when the text is null or empty, or when a search is
        /// already running.
        /// </summary>
        public bool Search(string text)
        {
            return Start(text, false);
        }

        public bool SearchForArtist(string artist)
        {
            return Start(artist, true);
        }

        /// <summary>
        /// The licence decides what may be done with the results: their processing state is shown
        /// anew.
        /// </summary>
        public void LicenceChanged()
        {
            OnModelThread(() =>
            {
                // The lock keeps background track retrievals from adding results while this loop
                // enumerates them.
                lock (results)
                    foreach (ISearchResult result in results)
                        result.NotifyProcessing();
            });
        }

        private bool Start(string text, bool forArtist)
        {
            // A second search during a running one is refused, not queued.
            if (String.IsNullOrEmpty(text) || IsSearching)
                return false;

            // Cancels the running track retrievals and frees the previous results before
            // IsSearching is raised.
            ClearResults();
            IsSearching = true;
            Task.Run(() =>
            {
                // The back-end search runs off the model thread; only the finished album list is
                // handed back.
                List<SearchResultsAlbum> found = forArtist ? FindArtistAlbums(text) : FindHits(text);
                // Albums is presumably bound to views, so the albums are added on the model
                // thread.
                OnModelThread(() =>
                {
                    foreach (SearchResultsAlbum album in found)
                    {
                        albums.Add(album);
                        // Every album asks for its cover. Tracks are fetched only for an artist
                        // search, because a hit search has already filled them.
                        album.RetrieveCover(autoTagger);
                        if (forArtist)
                            album.RetrieveTracks(RetrieveAlbumTracks, null);
                    }
                    // Cleared only after all albums are added, so a new search cannot start
                    // halfway through the insertion.
                    IsSearching = false;
                });
            });
            return true;
        }

        private unsafe List<SearchResultsAlbum> FindHits(string text)
        {
            List<SearchResultsAlbum> found = new List<SearchResultsAlbum>();
            // Each native hit becomes a SearchResult and is kept through AddToTrack, so
            // ClearResults frees its native item later.
            foreach (CSMTrackItem* item in attributes.NativeBusinessLogic->Search(text))
            {
                SearchResult result = new SearchResult(item);
                result.NormalizeTitle(normalizer);
                CatalogueAlbum info = SMTrackItem.GetAlbum(item);
                // Albums are matched by title and artist while ignoring case. For example, hits by
                // "beatles" and "Beatles" on the same album title share one album.
                SearchResultsAlbum album = found.Find(a => String.Compare(a.Album, info.Title, true) == 0 && String.Compare(a.Artist, result.Artist, true) == 0);
                if (album == null)
                {
                    album = NewAlbum(info);
                    found.Add(album);
                }
                // The back end's sequence number applies only if this hit creates the track.
                AddToTrack(album.Tracks, result, SMTrackItem.GetSequenceNumber(item));
            }
            // A collection file joins the album that already has a track equal to its artist and
            // normalized title.
            foreach (MusicCollectionSearchResult result in FindInCollection(text))
            {
                SearchResultsTrack key = new SearchResultsTrack(result.Artist, result.NormalizedTitle);
                SearchResultsAlbum album = found.Find(a => a.Tracks.Contains(key));
                if (album == null)
                {
                    // A file on no album of the search goes on an album without title.
                    album = found.Find(a => a.Album == String.Empty && String.Compare(a.Artist, result.Artist, true) == 0);
                    if (album == null)
                    {
                        album = new SearchResultsAlbum(String.Empty, result.Artist);
                        // -1 marks the year as unknown.
                        album.Year = -1;
                        found.Add(album);
                    }
                }
                // Sequence 0 means none. The track is marked as in the collection whether it was
                // new or already present.
                AddToTrack(album.Tracks, result, 0).IsTrackInMO = true;
            }
            return found;
        }

        private unsafe List<SearchResultsAlbum> FindArtistAlbums(string artist)
        {
            List<SearchResultsAlbum> found = new List<SearchResultsAlbum>();
            // The albums start without tracks, which RetrieveAlbumTracks fills later.
            foreach (CatalogueAlbum info in attributes.NativeBusinessLogic->GetAlbums(artist))
                found.Add(NewAlbum(info));
            return found;
        }

        /// <summary>
        /// DoWork of an album's track retrieval (the album is the argument): its tracks in order,
        /// each with the back end's hits and the matching collection files.
        /// </summary>
        private unsafe void RetrieveAlbumTracks(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            IAlbum album = (IAlbum)e.Argument;
            CatalogueAlbum info = attributes.NativeBusinessLogic->GetAlbum(album.Artist, album.Album);
            // The collection is searched once by artist name, and the files are then matched to
            // each track below.
            List<MusicCollectionSearchResult> collection = FindInCollection(album.Artist);
            List<SearchResultsTrack> tracks = new List<SearchResultsTrack>();
            foreach (CatalogueTrack catalogueTrack in info.Tracks)
            {
                // Checked before each track, so CancelTracksRetrieving stops the work between
                // tracks and leaves Result unset.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                SearchResultsTrack track = new SearchResultsTrack(album.Artist, catalogueTrack.Title);
                track.SequenceNumber = catalogueTrack.Sequence;
                foreach (CSMTrackItem* item in attributes.NativeBusinessLogic->GetTrackItems(catalogueTrack))
                {
                    SearchResult result = new SearchResult(item);
                    result.NormalizeTitle(normalizer);
                    // Kept so the next ClearResults frees its native item.
                    Keep(result);
                    track.SearchResults.Add(result);
                }
                foreach (MusicCollectionSearchResult result in collection)
                    if (track.Equals(new SearchResultsTrack(result.Artist, result.NormalizedTitle)))
                    {
                        track.SearchResults.Add(result);
                        track.IsTrackInMO = true;
                    }
                tracks.Add(track);
            }
            // The tracks are handed over as an array, in catalogue order.
            e.Result = tracks.ToArray();
        }

        private unsafe List<MusicCollectionSearchResult> FindInCollection(string text)
        {
            List<MusicCollectionSearchResult> found = new List<MusicCollectionSearchResult>();
            IMusicOrganizer.MOTrackSearchResult[] files = musicOrganizer.Search(text);
            for (int i = 0; i < files.Length; i++)
            {
                // Pins the array element so that its address can be handed to the result's
                // constructor.
                fixed (IMusicOrganizer.MOTrackSearchResult* file = &files[i])
                {
                    MusicCollectionSearchResult result = new MusicCollectionSearchResult(file);
                    result.NormalizeTitle(normalizer);
                    found.Add(result);
                }
            }
            return found;
        }

        private static SearchResultsAlbum NewAlbum(CatalogueAlbum info)
        {
            SearchResultsAlbum album = new SearchResultsAlbum(info.Title, info.Artist);
            album.Year = info.Year;
            album.AmazonId = info.AmazonId;
            album.MusicBrainzId = info.MusicBrainzId;
            return album;
        }

        /// <summary>
        /// Puts the result under the track of its artist and normalized title, which goes into the
        /// album empty first, so the album places the result after it.
        /// </summary>
        private ITrack AddToTrack(ObservableCollection<ITrack> tracks, ISearchResult result, ushort sequenceNumber)
        {
            Keep(result);
            ITrack track = new SearchResultsTrack(result.Artist, result.NormalizedTitle);
            // When an equal track already exists, it is reused and the new key object is dropped.
            int index = tracks.IndexOf(track);
            if (index < 0)
            {
                // Only a new track gets a sequence number; later results for the same track leave
                // it unchanged.
                track.SequenceNumber = sequenceNumber;
                tracks.Add(track);
            }
            else
            {
                track = tracks[index];
            }
            track.SearchResults.Add(result);
            return track;
        }

        private void Keep(ISearchResult result)
        {
            lock (results)
                results.Add(result);
        }

        private unsafe void ClearResults()
        {
            // Retrievals are cancelled before the albums leave the list, so no finished retrieval
            // is left running against an album that is no longer shown.
            foreach (IAlbum album in albums)
                album.CancelTracksRetrieving();
            albums.Clear();
            lock (results)
            {
                foreach (ISearchResult result in results)
                {
                    // Only results that hold a native item are freed through the native logic;
                    // every result is disposed.
                    if (result.NativeResult != null)
                        attributes.NativeBusinessLogic->FreeTrackItem(result.NativeResult);
                    ((IDisposable)result).Dispose();
                }
                results.Clear();
            }
        }

        private void OnModelThread(Action action)
        {
            // Post is asynchronous, so Start can return true before the albums appear.
            if (context != null)
                context.Post(state => action(), null);
            else
                action();
        }
    }
}
