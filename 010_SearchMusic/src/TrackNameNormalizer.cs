using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using BelsaTra.ArtistBrowser;

namespace SearchMusic
{
    /// <summary>
    /// Turns the title a source gives into the title of the track: every hit of one track gets the
    /// same title, so the hits group under it.
    /// </summary>
    public partial class TrackNameNormalizer
    {
        private static readonly Regex fileExtension = new Regex(@"\.(mp3|wma|ogg|m4a|aac|flac|wav|mp4|m4v|avi|wmv|mkv|flv|mpg|mpeg|mov)$", RegexOptions.IgnoreCase);
        private static readonly Regex bracketedPart = new Regex(@"\([^)]*\)|\[[^\]]*\]|\{[^}]*\}");
        private static readonly Regex featuringTail = new Regex(@"\s(feat\.?|ft\.|featuring)\s.*$", RegexOptions.IgnoreCase);
        private static readonly Regex artistSeparator = new Regex(@"\s+-\s+");
        private static readonly Regex trackNumber = new Regex(@"^\d{1,3}(\s*[-.]\s*|\s+)");
        private static readonly Regex spaces = new Regex(@"\s+");

        unsafe public TrackNameNormalizer()
        {
            trackNameParser = (CTrackNameParser*)Marshal.AllocHGlobal(sizeof(CTrackNameParser));
            fuzzy = new FuzzyStringComparer();
        }

        ~TrackNameNormalizer()
        {
            Dispose(false);
        }

        unsafe private void CloseTrackNameParserModule()
        {
            if (trackNameParser != null)
            {
                Marshal.FreeHGlobal((IntPtr)trackNameParser);
                trackNameParser = null;
            }
        }

        /// <summary>
        /// Drops a file extension, bracketed parts, a "feat." tail, an "artist - " prefix naming the
        /// artist (fuzzily) and a leading track number, and collapses spaces:
        /// "ABBA - 07 Waterloo (Live).mp3" gives "Waterloo" for ABBA.
        /// </summary>
        public string NormalizeTrackTitle(string artist, string title)
        {
            string result = fileExtension.Replace(title.Trim(), "");
            result = bracketedPart.Replace(result, " ");
            result = featuringTail.Replace(result, "").Trim();
            string[] parts = artistSeparator.Split(result, 2);
            if (parts.Length == 2 && fuzzy.Compare(parts[0], artist) == 0)
                result = parts[1];
            result = trackNumber.Replace(result.Trim(), "");
            return spaces.Replace(result, " ").Trim();
        }
    }
}
