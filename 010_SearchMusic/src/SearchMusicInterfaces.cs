using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using ManagedInterfaces;
using AutoTag;

namespace SearchMusic
{
    /// <summary>
    /// One hit of a search: a source found by the search back end, or a file of the user's music
    /// collection.
    /// </summary>
    public interface ISearchResult : INotifyPropertyChanged
    {
        /// <summary>Set once; later values are ignored by search back end hits.</summary>
        string Artist { get; set; }
        string Title { get; }
        void NormalizeTitle(TrackNameNormalizer normalizer);
        string NormalizedTitle { get; }
        string Plugin { get; }
        bool IsVideo { get; }
        bool IsProcessing { get; }
        /// <summary>-1 while not processing.</summary>
        int Progress { get; }
        ProcessingState PreviousStateWithBg { get; set; }
        string Status { get; }
        bool IsMusicCollectionSearchResult { get; }
        string Path { get; }
        int Bitrate { get; }
        /// <summary>0-100, -1 = unknown.</summary>
        int Rating { get; }
        bool IsPlaying { get; set; }
        unsafe CSMTrackItem* NativeResult { get; }
        void NotifyProcessing();
    }

    /// <summary>
    /// A track of an album with the results found for it. Tracks are ordered and equal by artist
    /// and title.
    /// </summary>
    public interface ITrack : INotifyPropertyChanged, IComparable<ITrack>, IEquatable<ITrack>
    {
        string Artist { get; }
        string Title { get; }
        bool IsWished { get; set; }
        ushort SequenceNumber { get; set; }
        bool IsTrackInDB { get; }
        bool IsTrackInMO { get; set; }
        ObservableCollection<ISearchResult> SearchResults { get; }
        string TitlePrefixedWithSequenceNumber { get; }
    }

    /// <summary>
    /// An album with its tracks and a flat list in which each track is followed by its results.
    /// </summary>
    public interface IAlbum : INotifyPropertyChanged, IComparable<IAlbum>, IEquatable<IAlbum>
    {
        string Album { get; }
        string Artist { get; set; }
        string MusicBrainzId { get; set; }
        string AmazonId { get; set; }
        /// <summary>An image path, "loading..." while it is fetched, or "" for none.</summary>
        string Cover { get; set; }
        bool IsWished { get; set; }
        /// <summary>-1 = unknown.</summary>
        short Year { get; set; }
        ObservableCollection<ITrack> Tracks { get; }
        ObservableCollection<object> SearchResults { get; }
        void RetrieveCover(IAutoTagger autoTagger);
        void RetrieveTracks(DoWorkEventHandler doWork, RunWorkerCompletedEventHandler runWorkerCompleted);
        void CancelTracksRetrieving();
    }

    /// <summary>
    /// Decides which tracks and results a results view shows.
    /// </summary>
    public interface ISearchResultFilter : INotifyPropertyChanged, CytaRo.Filterable
    {
    }

    /// <summary>
    /// The search tab's data model: runs searches and holds their albums.
    /// </summary>
    public interface ISearchMusicDataModel : INotifyPropertyChanged
    {
        /// <summary>True while a search runs; changes are raised on the thread that made the model.</summary>
        bool IsSearching { get; }
        /// <summary>The albums of the last search.</summary>
        ObservableCollection<IAlbum> Albums { get; }
        SearchResultFilter Filter { get; }
        /// <summary>
        /// Searches the words of text in artists and titles; false, doing nothing, when the text is
        /// empty or a search runs.
        /// </summary>
        bool Search(string text);
        /// <summary>
        /// Lists the albums of the artist, their tracks retrieved in the background; false as Search.
        /// </summary>
        bool SearchForArtist(string artist);
    }
}
