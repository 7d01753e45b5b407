/*
 * Presents an album as a flat, ordered list of tracks, each followed by its search results, for
 * binding in a UI. RetrieveTracks runs a caller-supplied BackgroundWorker job. Its completion
 * handler fills SearchResults and Tracks, and each addition to Tracks subscribes to that track's
 * SearchResults. The two CollectionChanged handlers keep the flat list in order: a new track is
 * placed before the track that sorts after it, and a new result is moved directly behind its
 * track's existing results. RetrieveCover fills Cover asynchronously through an IAutoTagger.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using AutoTag;

namespace SearchMusic
{
    public sealed class SearchResultsAlbum : IAlbum
    {
        private String album;
        private String artist;
        private String mbId;
        private String amazonId;
        private String cover;
        private Boolean wished;
        private Int16 year;
        private ObservableCollection<ITrack> tracks;
        /// <summary>
        /// A flat list that mixes ITrack entries with ISearchResult entries, with each track's
        /// results directly after it.
        /// </summary>
        private ObservableCollection<Object> searchResults;

        /// <summary>
        /// Replaced on each run of RetrieveTracks, so CancelTracksRetrieving only reaches the
        /// latest worker.
        /// </summary>
        private BackgroundWorker tracksRetriever;

        /// <summary>
        /// Handles added tracks only. A track already placed in the flat list, as during
        /// RunWorkerCompleted_RetrieveTracks, is not repositioned, but it is still subscribed
        /// below.
        /// </summary>
        private void tracks_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        foreach (ITrack o in e.NewItems)
                        {
                            if (!searchResults.Contains(o))
                            {
                                searchResults.Add(o);
                                
                                // Works on a sorted snapshot so that Tracks keeps its own
                                // insertion order.
                                ITrack[] tarr = new ITrack[tracks.Count];
                                tracks.CopyTo(tarr, 0);
                                Array.Sort(tarr);

                                // The new track is in Tracks, so BinarySearch finds it, and +1
                                // gives the track that sorts after it. Example: snapshot sorted A,
                                // B, C with B new gives index 2 (C), and B is moved from the end
                                // to C's slot, landing before C. If the new track sorts last, it
                                // stays at the end.
                                Int32 index = Array.BinarySearch(tarr, o) + 1;
                                if (index < tarr.Length)
                                {
                                    index = searchResults.IndexOf(tarr[index]);
                                    if (searchResults.Count - 1 != index)
                                        searchResults.Move(searchResults.Count - 1, index);
                                }
                            }

                            // Every added track gets this subscription, so results added later are
                            // placed into the flat list by searchResults_CollectionChanged.
                            o.SearchResults.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(searchResults_CollectionChanged);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Places a result that was added to some track's SearchResults. The result is appended,
        /// its track is located, and the result is moved behind that track's earlier results.
        /// </summary>
        private void searchResults_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Int32 index;

            switch (e.Action)
            {

                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        foreach (ISearchResult o in e.NewItems)
                        {
                            searchResults.Add(o);

                            ITrack track;
                            // The track is found by the result's artist and normalized title. If
                            // no track matches, IndexOf returns -1 and the indexer throws.
                            index = tracks.IndexOf(new SearchResultsTrack(o.Artist, o.NormalizedTitle));
                            track = tracks[index];

                            index = searchResults.IndexOf(track);
                            
                            // Removing and reinserting the same track at the same index raises
                            // remove and add notifications for that entry without changing the
                            // order.
                            searchResults.RemoveAt(index);
                            searchResults.Insert(index, track);

                            // The track's SearchResults already includes the new result. Example:
                            // track at 3 with two results gives 5, the slot just after the first
                            // result at 4.
                            index = index + track.SearchResults.Count;
                            
                            if (index < searchResults.Count)
                                if (searchResults.Count - 1 != index)
                                    searchResults.Move(searchResults.Count - 1, index);
                        }
                    }
                    break;
            }
        }
        
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public SearchResultsAlbum(String album, String artist)
        {
            this.album = album;
            this.artist = artist;
            mbId = "";
            amazonId = "";
            cover = "";
            wished = false;
            year = 0;
            tracks = new ObservableCollection<ITrack>();
            searchResults = new ObservableCollection<Object>();

            // Subscribing before any track is added makes every later addition, including those
            // from the worker, go through tracks_CollectionChanged.
            Tracks.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(tracks_CollectionChanged);
        }
        #region IAlbum Members

        public String Album
        {
            get { return album; }
        }

        public String Artist
        {
            get { return artist; }
            set {
                if (artist != value)
                {
                    artist = value;
                }
            }
        }

        public String MusicBrainzId 
        {
            get { return mbId; }
            set
            {
                if (mbId != value)
                {
                    mbId = value;
                }
            }
        }
        
        public String AmazonId
        {
            get { return amazonId; }
            set
            {
                if (amazonId != value)
                {
                    amazonId = value;
                }
            }
        }

        public String Cover
        {
            get { return cover; }
            set
            {
                if (cover != value)
                {
                    cover = value;
                    Notify("Cover");
                }
            }
        }
        
        public Boolean IsWished
        {
            get { return wished; }
            set
            {
                if (wished != value)
                {
                    wished = value;
                    Notify("IsWished");
                }
            }
        }
        
        public Int16 Year
        {
            get { return year; }
            set
            {
                if (year != value)
                {
                    year = value;
                    Notify("Year");
                }
            }
        }

        public ObservableCollection<ITrack> Tracks
        {
            get { return tracks; }
        }

        public ObservableCollection<Object> SearchResults
        {
            get { return searchResults; }
        }

        public void RetrieveCover(IAutoTagger autoTagger)
        {
            if (String.IsNullOrEmpty(cover))
                if (autoTagger != null)
                {
                    // The placeholder makes cover non-empty, so further calls do not start a
                    // second request before the callback replaces it.
                    Cover = "loading...";
                    autoTagger.GetCoverAsynchronously(amazonId, new CoverResultDelegate(value => Cover = value));
                }
        }

        /// <summary>
        /// Starts only when there are no tracks yet and no retrieval is running. The album itself is
        /// passed as the worker argument, and the worker's result must be a SearchResultsTrack array.
        /// </summary>
        public void RetrieveTracks(DoWorkEventHandler doWork, RunWorkerCompletedEventHandler runWorkerCompleted)
        {
            if (tracks.Count == 0 && (tracksRetriever == null || !tracksRetriever.IsBusy))
            {
                tracksRetriever = new BackgroundWorker();
                tracksRetriever.DoWork += doWork;
                tracksRetriever.RunWorkerCompleted += runWorkerCompleted;
                // Handlers run in the order they were added, so the caller's completion handler
                // runs before the tracks are added here.
                tracksRetriever.RunWorkerCompleted += RunWorkerCompleted_RetrieveTracks;
                tracksRetriever.WorkerSupportsCancellation = true;
                tracksRetriever.WorkerReportsProgress = true;
                tracksRetriever.RunWorkerAsync(this);
            }
        }

        /// <summary>
        /// On cancellation, error or a null result nothing is added, and Tracks stays empty, so
        /// RetrieveTracks can start again.
        /// </summary>
        unsafe public void RunWorkerCompleted_RetrieveTracks(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                // The user canceled the operation.
            }
            else if (e.Error != null)
            {
                // There was an error during the operation.
            }
            else if (e.Result != null)
            {
                // The operation was completed successfully.
                SearchResultsTrack[] tracksArray;
                tracksArray = (SearchResultsTrack[])e.Result;

                // Each track and then its results are added to the flat list before the track is
                // added to Tracks. The Contains check in tracks_CollectionChanged then skips
                // repositioning, and results keep the order the worker produced.
                for (Int32 index = 0; index < tracksArray.Length; index++)
                {
                    searchResults.Add(tracksArray[index]);

                    foreach (ISearchResult r in tracksArray[index].SearchResults)
                        searchResults.Add(r);
                    
                    tracks.Add(tracksArray[index]);
                }

            }
        }

        public void CancelTracksRetrieving()
        {
            // Only requests cancellation. The worker's DoWork handler must check for it, and
            // completion then reports Cancelled.
            if (tracksRetriever != null && tracksRetriever.IsBusy)
                tracksRetriever.CancelAsync();
        }

        public override string ToString()
        {
            if (String.IsNullOrEmpty(artist))
                return album;
            return String.Format("{0} - {1}", artist, album);
        }

        /// <summary>
        /// Orders by album title and then by artist, both compared ignoring case; a null argument
        /// throws.
        /// </summary>
        public int CompareTo(IAlbum obj)
        {
            if (obj == null)
                throw new NullReferenceException();

            Int32 result = String.Compare(this.Album, obj.Album, true);
            return result == 0 ? String.Compare(this.Artist, obj.Artist, true) : result;
        }

        /// <summary>
        /// Albums are equal when album title and artist match ignoring case. Identifiers, cover,
        /// year and tracks are not compared.
        /// </summary>
        public bool Equals(IAlbum obj)
        {
            if (obj == null)
                throw new NullReferenceException();

            return (String.Compare(this.Album, obj.Album, true) == 0) &&
                    (String.Compare(this.Artist, obj.Artist, true) == 0);
        }

        #endregion
    }
}
