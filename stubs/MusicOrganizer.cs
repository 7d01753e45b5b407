// Stand-in for the music organizer (the manager of the user's own music collection in the
// original program, a native component). Its collection is the MusicCatalogue's list of files,
// named "Artist - Title.ext" under the user's music folder; a search finds the files whose artist
// and title hold every word of the query.
using System;
using System.Collections.Generic;
using System.IO;
using MusicServices;

public struct IMusicOrganizer
{
    /// <summary>One file of the collection, as the native organizer hands it out.</summary>
    public unsafe struct MOTrackSearchResult
    {
        public fixed char chArtist[256];
        public fixed char chTitle[256];
        public fixed char chPath[260];
        public byte byIsVideo;
    }
}

namespace MusicServices
{
    public sealed class MusicOrganizer
    {
        private static readonly string[] videoExtensions = { ".avi", ".mp4", ".m4v", ".wmv", ".mkv", ".flv", ".mpg", ".mpeg", ".mov" };
        private readonly MusicCatalogue catalogue;
        private readonly string musicFolder;

        public MusicOrganizer(MusicCatalogue catalogue, string musicFolder)
        {
            this.catalogue = catalogue;
            this.musicFolder = musicFolder;
        }

        /// <summary>The collection files whose artist and title hold every word of text, ignoring case.</summary>
        public unsafe IMusicOrganizer.MOTrackSearchResult[] Search(string text)
        {
            string[] words = text.ToLowerInvariant().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            List<IMusicOrganizer.MOTrackSearchResult> result = new List<IMusicOrganizer.MOTrackSearchResult>();
            foreach (string file in catalogue.CollectionFiles)
            {
                string name = Path.GetFileNameWithoutExtension(file);
                int separator = name.IndexOf(" - ");
                if (separator < 0 || words.Length == 0 || !Array.TrueForAll(words, w => name.ToLowerInvariant().Contains(w)))
                    continue;
                IMusicOrganizer.MOTrackSearchResult found = new IMusicOrganizer.MOTrackSearchResult();
                Copy(name.Substring(0, separator).Trim(), found.chArtist, 256);
                Copy(name.Substring(separator + 3).Trim(), found.chTitle, 256);
                Copy(Path.Combine(musicFolder, file), found.chPath, 260);
                found.byIsVideo = (byte)(Array.IndexOf(videoExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0 ? 1 : 0);
                result.Add(found);
            }
            return result.ToArray();
        }

        /// <summary>Copies as much of value as fits, with the terminating zero.</summary>
        private static unsafe void Copy(string value, char* buffer, int size)
        {
            int length = Math.Min(value.Length, size - 1);
            for (int i = 0; i < length; i++)
                buffer[i] = value[i];
            buffer[length] = '\0';
        }
    }
}
