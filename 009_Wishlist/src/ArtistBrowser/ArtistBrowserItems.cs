/*
 * Item types for the artist browser's lists. Each wishable item carries a wish key (kind, artist,
 * title) fixed at construction, and a cached IsWished flag that the data models refresh through
 * UpdateWish when an item is made and after every wishlist change. A change of the flag raises
 * PropertyChanged, so bound views follow it. Genre and search-proposal items are plain values with
 * no wish state.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BelsaTra.RSControls;
using Wishlist;

namespace BelsaTra.ArtistBrowser
{
    /// <summary>
    /// An item of the browser's lists with its wish: kind (WishlistStore.Artist, Album or Track),
    /// artist and title ("" for an artist).
    /// </summary>
    public abstract class ArtistBrowserItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Cached result of the last wishlist lookup; only the IsWished setter writes it, and
        /// UpdateWish goes through that setter.
        /// </summary>
        private bool wished;

        /// <summary>
        /// The three values are the key passed to WishlistStore.Contains, Add and Remove; each
        /// subclass passes its own kind constant.
        /// </summary>
        protected ArtistBrowserItem(string wishKind, string wishArtist, string wishTitle)
        {
            WishKind = wishKind;
            WishArtist = wishArtist;
            WishTitle = wishTitle;
        }

        public string WishKind { get; private set; }
        public string WishArtist { get; private set; }
        public string WishTitle { get; private set; }

        public bool IsWished
        {
            get { return wished; }
            set
            {
                // PropertyChanged is raised only on a real change, so the many UpdateWish calls
                // after each wishlist change refresh only the items whose state flipped.
                if (wished != value)
                {
                    wished = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsWished"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets IsWished to whether the store holds exactly this item's kind, artist and title.
        /// </summary>
        internal void UpdateWish(WishlistStore wishlist)
        {
            IsWished = wishlist.Contains(WishKind, WishArtist, WishTitle);
        }
    }

    public sealed class ArtistItem : ArtistBrowserItem, ArtistItemInterface
    {
        /// <summary>
        /// The artist name is both the display value and the wish artist, so wishing an artist from
        /// this item matches the key DataModelImpl.TriggerArtistWish uses.
        /// </summary>
        public ArtistItem(string artist, int appearanceCount)
            : base(WishlistStore.Artist, artist, "")
        {
            Artist = artist;
            AppearanceCount = appearanceCount;
        }

        public string Artist { get; private set; }
        public int AppearanceCount { get; private set; }

        public override string ToString()
        {
            return Artist;
        }
    }

    public sealed class AlbumItem : ArtistBrowserItem, AlbumItemInterface
    {
        /// <summary>
        /// Created once and filled by DataModelImpl.RetrieveAlbums after construction; the instance
        /// never changes, so a view bound to Tracks keeps seeing the same collection.
        /// </summary>
        private readonly ObservableCollection<ArtistTitleItemInterface> tracks = new ObservableCollection<ArtistTitleItemInterface>();

        /// <summary>
        /// The album title is the wish title, and the year is -1 for the "all" album.
        /// </summary>
        public AlbumItem(string artist, string album, short year, string cover)
            : base(WishlistStore.Album, artist, album)
        {
            Artist = artist;
            Album = album;
            Year = year;
            Cover = cover;
        }

        public string Artist { get; private set; }
        public string Album { get; private set; }
        public short Year { get; private set; }
        /// <summary>An image path, "all" for the "all" album, or "" for none.</summary>
        public string Cover { get; private set; }
        /// <summary>The album's tracks; the "all" album's are all tracks of the artist.</summary>
        public ObservableCollection<ArtistTitleItemInterface> Tracks
        {
            get { return tracks; }
        }

        public override string ToString()
        {
            return Album;
        }
    }

    public sealed class ArtistTitleItem : ArtistBrowserItem, ArtistTitleItemInterface
    {
        /// <summary>
        /// Both flags are computed by DataModelImpl.NewTrack and never change afterwards; only
        /// IsWished can change.
        /// </summary>
        public ArtistTitleItem(string artist, string title, ushort sequenceNumber, bool isTrackInDB, bool isTrackInMO)
            : base(WishlistStore.Track, artist, title)
        {
            Artist = artist;
            Title = title;
            SequenceNumber = sequenceNumber;
            IsTrackInDB = isTrackInDB;
            IsTrackInMO = isTrackInMO;
        }

        public string Artist { get; private set; }
        public string Title { get; private set; }
        public ushort SequenceNumber { get; private set; }
        public bool IsTrackInDB { get; private set; }
        public bool IsTrackInMO { get; private set; }

        public override string ToString()
        {
            // For example, artist "Queen" and title "Bicycle" give "Queen - Bicycle".
            return String.Format("{0} - {1}", Artist, Title);
        }
    }

    /// <summary>
    /// Not wishable: there is no wish key, and UpdateWish does not apply to it.
    /// </summary>
    public sealed class GenreItem : GenreItemInterface
    {
        public GenreItem(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Immutable. It is built by DataModelImpl.RetrieveProposals with an empty title for artist
    /// proposals.
    /// </summary>
    public sealed class SearchProposalItem : SearchProposalItemInterface, SearchProposalInterface
    {
        public SearchProposalItem(bool isArtist, string artist, string title)
        {
            IsArtist = isArtist;
            Artist = artist;
            Title = title;
        }

        public bool IsArtist { get; private set; }
        public string Artist { get; private set; }
        public string Title { get; private set; }

        /// <summary>What picking it writes into the field: the artist, or the title for a title.</summary>
        public string SearchText
        {
            get { return IsArtist ? Artist : Title; }
        }

        /// <summary>The artist, or "title (artist)" for a title.</summary>
        public override string ToString()
        {
            return IsArtist ? Artist : String.Format("{0} ({1})", Title, Artist);
        }
    }
}
