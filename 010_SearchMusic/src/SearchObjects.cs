/*
 * Wraps native track data for a music search view as observable objects that a UI can bind to.
 * TrackNameNormalizer owns a native parser, and SearchResult NormalizeTitle passes each result's
 * artist and title through its NormalizeTrackTitle. SearchResult reads its video flag, progress,
 * bitrate and rating live from a native item pointer, and tracks which states with a background
 * bitmap it has passed through. MusicCollectionSearchResult instead copies one native record into
 * managed fields once and then stays fixed. SearchResultsTrack groups results under one artist and
 * title, and raises PropertyChanged for "SearchResults" when results are added.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using BelsaTra.ArtistBrowser;
using ManagedInterfaces;
using AutoTag;

namespace SearchMusic
{
    public partial class TrackNameNormalizer : IDisposable
    {
        /// <summary>
        /// Native parser pointer; it is released only through CloseTrackNameParserModule during
        /// disposal.
        /// </summary>
        unsafe private CTrackNameParser* trackNameParser;
        private FuzzyStringComparer fuzzy;

        /// <summary>
        /// Both the explicit path and the non-disposing path call CloseTrackNameParserModule, so
        /// the parser module is closed whichever path runs.
        /// </summary>
        unsafe protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                CloseTrackNameParserModule();
            else
                CloseTrackNameParserModule();
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose has closed the parser, suppressing finalization keeps a
            // finalizer from running the close path again.
            GC.SuppressFinalize(this);
        }
    }

    internal sealed partial class SearchResult : ISearchResult, IDisposable
    {
        /// <summary>
        /// Each unsafe property reads this pointer through SMTrackItem; disposal sets it to null
        /// without calling any release function on it.
        /// </summary>
        unsafe private CSMTrackItem* nativeResult;
        private string normalizedTitle;
        private string artist;
        private bool isPlaying;
        /// <summary>
        /// The most recent state with a bitmap that this result has moved on from; its setter
        /// raises PropertyChanged only when the value changes.
        /// </summary>
        private ProcessingState previousStateWithBg;
        /// <summary>
        /// The state with a bitmap that was entered last; it becomes the previous state on the next
        /// change of state.
        /// </summary>
        private ProcessingState currentStateWithBg;
        /// <summary>
        /// Set when a state with a bitmap has been entered, meaning currentStateWithBg is waiting
        /// to be moved into PreviousStateWithBg.
        /// </summary>
        private bool setPreviousStateWithBg;

        /// <summary>
        /// Works as a two-step handover. Entering a state with a bitmap records it as current, and
        /// the next call with any other state moves it into PreviousStateWithBg. Example:
        /// Processing, then RetrievingProperties: the first call records Processing, and the second
        /// moves Processing into previous and records RetrievingProperties. The Error state moves
        /// the current one into previous right away.
        /// </summary>
        unsafe private void UpdatePreviousStateWithBg(ProcessingState currentState)
        {
            // The pending handover fires only on a different state, so repeated calls with the
            // same state leave PreviousStateWithBg unchanged.
            if (this.setPreviousStateWithBg && this.currentStateWithBg != currentState)
            {
                this.PreviousStateWithBg = this.currentStateWithBg;
                this.setPreviousStateWithBg = false;
            }
            // A state is recorded only if it is non-negative, is marked true in listOfBitmaps and
            // is not already the previous state. LoadListOfBitmaps must have run first, because
            // ContainsKey on a null dictionary throws.
            if ((currentState >= 0) && (SearchResult.listOfBitmaps.ContainsKey(currentState) == true)
                && (SearchResult.listOfBitmaps[currentState] == true) && (this.previousStateWithBg != currentState)) 
            {
                this.currentStateWithBg = currentState;
                this.setPreviousStateWithBg = true;
            }
            else if (currentState == ProcessingState.Error)
            {
                // Error does not need a bitmap entry. It moves the last recorded state into
                // previous even when no handover is pending.
                this.PreviousStateWithBg = this.currentStateWithBg;
            }
        }



        /// <summary>
        /// Shared across all results. A state counts as having a background bitmap only when it is
        /// present here with the value true.
        /// </summary>
        static private Dictionary<ProcessingState, Boolean> listOfBitmaps;
        static public void LoadListOfBitmaps()
        {
            // Each call builds a new dictionary, so calling this again replaces the table rather
            // than failing on duplicate keys.
            listOfBitmaps = new Dictionary<ProcessingState, Boolean>();
            listOfBitmaps.Add(ProcessingState.Processing, true);
            listOfBitmaps.Add(ProcessingState.RetrievingProperties, true);
            listOfBitmaps.Add(ProcessingState.WaitingUpdatingBitrate, true);
            
        }
        /// <summary>
        /// Raises PropertyChanged with the given property name; with no subscribers the call does
        /// nothing.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #region ISearchResult Members

        public string Artist
        {
            get { return artist; }
            // Write-once: a value is stored only while artist is null or empty, and later
            // assignments are ignored.
            set { if (String.IsNullOrEmpty(artist)) artist = value; }
        }
        public void NormalizeTitle(TrackNameNormalizer normalizer)
        {
            // The result is stored and returned by NormalizedTitle. Until this runs,
            // NormalizedTitle stays null.
            normalizedTitle = normalizer.NormalizeTrackTitle(Artist, Title);
        }

        public string NormalizedTitle
        {
            get { return normalizedTitle; }
        }

        unsafe public bool IsVideo
        {
            get { return SMTrackItem.IsVideo(nativeResult); }
        }

        unsafe public bool IsProcessing
        {
            get { return SMTrackItem.IsProcessed(nativeResult); }
        }

        unsafe public Int32 Progress
        {
            get
            {
                // Progress is meaningful only while the native item reports IsProcessed; otherwise
                // -1 is returned as "no progress".
                return SMTrackItem.IsProcessed(nativeResult)
                   ? SMTrackItem.GetProgress(nativeResult) : -1;
            }
        }

        /// <summary>
        /// Notifies only on a real change to avoid redundant UI refreshes.
        /// </summary>
        public ProcessingState PreviousStateWithBg
        {
            get { return previousStateWithBg; }
            set
            {
                if (previousStateWithBg != value)
                {
                    previousStateWithBg = value;
                    Notify("PreviousStateWithBg");
                }
            }
        }

        public Boolean IsMusicCollectionSearchResult
        {
            get { return false; }
        }

        public String Path
        {
            get { return String.Empty; }
        }

        unsafe public Int32 Bitrate
        {
            get { return SMTrackItem.GetBitrate(nativeResult); }
        }

        unsafe public Int32 Rating
        {
            get { return SMTrackItem.GetRating(nativeResult); }
        }

        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                if (isPlaying != value)
                {
                    isPlaying = value;
                    Notify("IsPlaying");
                }
            }
        }

        unsafe public CSMTrackItem* NativeResult
        {
            get { return nativeResult; }
        }
        /// <summary>
        /// A single change on the native side can affect all of these bindings, so every dependent
        /// property is announced together.
        /// </summary>
        public void NotifyProcessing()
        {
            Notify("State");
            Notify("Progress");
            Notify("Status");
            Notify("IsProcessing");
            Notify("PreviousStateWithBg");
        }

        #endregion

        /// <summary>
        /// Only the pointer reference is cleared. Afterwards every property that passes
        /// nativeResult to SMTrackItem receives null.
        /// </summary>
        unsafe protected void Dispose(bool disposing)
        {
            if (disposing)
                nativeResult = null;
            else
                nativeResult = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal sealed class MusicCollectionSearchResult : ISearchResult, IDisposable
    {
        private string artist;
        private string title;
        private string normalizedTitle;
        private string path;
        private bool isVideo;
        private int bitrate;
        private int rating;
        private bool isPlaying;
        private ProcessingState previousStateWithBg;

        /// <summary>
        /// Copies the native record into managed fields once. new String(char*) reads each
        /// character array up to its terminating zero. Later changes to the native record are not
        /// seen.
        /// </summary>
        unsafe public MusicCollectionSearchResult(IMusicOrganizer.MOTrackSearchResult* moTrackSearchResult)
        {
            artist = new String(moTrackSearchResult->chArtist);
            title = new String(moTrackSearchResult->chTitle);
            // Starts equal to the raw title, so NormalizedTitle has a value even if NormalizeTitle
            // is never called.
            normalizedTitle = title;
            path = new String(moTrackSearchResult->chPath);
            isVideo = moTrackSearchResult->byIsVideo > 0;
            bitrate = 0;
            // Collection entries carry no bitrate or rating, so fixed placeholders are used: 0 for
            // bitrate and -1 for rating.
            rating = -1;
            isPlaying = false;
        }

        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #region ISearchResult Members

        public string Artist
        {
            set { artist = value; }
            get { return artist; }
        }

        public string Title
        {
            get { return title; }
        }

        public void NormalizeTitle(TrackNameNormalizer normalizer)
        {
            normalizedTitle = normalizer.NormalizeTrackTitle(Artist, Title);
        }

        public string NormalizedTitle
        {
            get { return normalizedTitle; }
        }

        public String Plugin
        {
            get { return String.Empty; }
        }

        public Boolean IsVideo
        {
            get { return isVideo; }
        }

        public Boolean IsProcessing
        {
            get { return false; }
        }

        public Int32 Progress
        {
            get { return -1; }
        }

        public ProcessingState PreviousStateWithBg
        {
            get { return previousStateWithBg; }
            set
            {
                if (previousStateWithBg != value)
                {
                    previousStateWithBg = value;
                    Notify("PreviousStateWithBg");
                }
            }
        }

        public String Status
        {
            get { return String.Empty; }
        }

        public bool IsMusicCollectionSearchResult
        {
            get { return true; }
        }

        public String Path
        {
            get { return path; }
        }

        public Int32 Bitrate
        {
            get { return bitrate; }
        }

        public Int32 Rating
        {
            get { return rating; }
        }

        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                if (isPlaying != value)
                {
                    isPlaying = value;
                    Notify("IsPlaying");
                }
            }
        }

        unsafe public CSMTrackItem* NativeResult
        {
            // A collection entry has no native item, so callers must handle a null pointer here.
            get { return null; }
        }

        public void NotifyProcessing()
        {
            Notify("State");
            Notify("Progress");
            Notify("Status");
            Notify("IsProcessing");
            Notify("PreviousStateWithBg");
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Holds no native resources, so there is nothing to release.
        /// </summary>
        protected void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    internal sealed class SearchResultsTrack : ITrack
    {
        private String artist;
        private String title;
        private Boolean wished;
        private UInt16 sequenceNumber;
        private Boolean isTrackInDB;
        private Boolean isTrackInMO;
        private ObservableCollection<ISearchResult> searchResults;
        /// <summary>
        /// Only additions raise PropertyChanged for "SearchResults". Removals, replacements and
        /// resets are not announced.
        /// </summary>
        private void searchResults_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                    
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        Notify("SearchResults");
                    }
                    break;
            }
        }

        public SearchResultsTrack(String artist, String title)
        {
            this.artist = artist;
            this.title = title;
            wished = false;
            sequenceNumber = 0;
            isTrackInDB = false;
            isTrackInMO = false;
            searchResults = new ObservableCollection<ISearchResult>();
            // Subscribing in the constructor means every add to SearchResults, from any caller,
            // raises the notification.
            searchResults.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(searchResults_CollectionChanged);
        }

        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #region ITrack Members

        public String Artist
        {
            get { return artist; }
        }

        public String Title
        {
            get { return title; }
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

        public UInt16 SequenceNumber
        {
            get { return this.sequenceNumber; }
            // Unlike the other setters, this one raises no notification, so a bound
            // TitlePrefixedWithSequenceNumber does not refresh on its own.
            set {
                if (sequenceNumber != value)
                {
                    this.sequenceNumber = value;
                }
            }
        }

        public Boolean IsTrackInDB
        {
            get { return isTrackInDB; }
            set
            {
                if (isTrackInDB != value)
                {
                    isTrackInDB = value;
                    Notify("IsTrackInDB");
                }
            }
        }

        public Boolean IsTrackInMO
        {
            get { return isTrackInMO; }
            set
            {
                if (isTrackInMO != value)
                {
                    isTrackInMO = value;
                    Notify("IsTrackInMO");
                }
            }
        }

        public ObservableCollection<ISearchResult> SearchResults
        {
            get { return searchResults; }
        }

        public String TitlePrefixedWithSequenceNumber
        {
            get
            {
                if (sequenceNumber > 0)
                    if (!String.IsNullOrEmpty(title))
                    {
                        String num;
                        // The pad width is max(2, ceil(log10 n)). For example, 5 gives "05", 42
                        // gives "42", and 150 gives width 3, so "150". The D format only sets a
                        // minimum width, so 100 still prints "100".
                        num = sequenceNumber.ToString(String.Format("D{0}", Math.Max(2, (int)Math.Ceiling(Math.Log10(sequenceNumber)))));
                        return String.Format("{0} {1}", num, title);
                    }
                return title;
            }
        }

        /// <summary>
        /// Examples: artist "A", title "T", number 3 gives "A - 03 T"; with no number it gives "A -
        /// T"; with an empty title it gives just "A", because the number is used only with a
        /// non-empty title.
        /// </summary>
        public override string ToString()
        {
            if (sequenceNumber > 0)
                if (!String.IsNullOrEmpty(title))
                {
                    String num;
                    num = sequenceNumber.ToString(String.Format("D{0}", Math.Max(2, (int)Math.Ceiling(Math.Log10(sequenceNumber)))));
                    if (String.IsNullOrEmpty(artist))
                        return String.Format("{0} {1}", num, title);
                    else
                        return String.Format("{0} - {1} {2}", artist, num, title);
                }
            if (String.IsNullOrEmpty(artist))
                return title;
            if (String.IsNullOrEmpty(title))
                return artist;
            return String.Format("{0} - {1}", artist, title);
        }

        /// <summary>
        /// Orders by artist and then by title, both compared ignoring case; a null argument throws.
        /// </summary>
        public int CompareTo(ITrack obj)
        {
            if (obj == null)
                throw new NullReferenceException();

            int result = String.Compare(this.Artist, obj.Artist, true);
            return result == 0 ? String.Compare(this.Title, obj.Title, true) : result;
        }

        /// <summary>
        /// Two tracks are equal when artist and title match ignoring case. Sequence number, wish
        /// flag and results are not compared.
        /// </summary>
        public bool Equals(ITrack obj)
        {
            if (obj == null)
                throw new NullReferenceException();

            return (String.Compare(this.Artist, obj.Artist, true) == 0) &&
                   (String.Compare(this.Title, obj.Title, true) == 0);
        }

        #endregion
    }
}
