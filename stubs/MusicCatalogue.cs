// Stand-in for the data of the music search / metadata back end (online services in the original
// program): a small local catalogue of artists (genres, appearance counts, similar names), their
// albums (year, Amazon and MusicBrainz ids), tracks (sequence numbers) and the sources a search
// finds for each track (plugin, untidy raw title, bitrate, rating, audio/video), plus the user's own
// music files. Loaded from MusicCatalogue.xml, which is copied beside the program. The search back
// end, music organizer, cover service and artist discovery stand-ins answer from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace MusicServices
{
    public sealed class CatalogueArtist
    {
        public string Name { get; set; }
        public List<string> Genres { get; } = new List<string>();
        public int Appearances { get; set; }
        public List<string> Similar { get; } = new List<string>();
        public List<CatalogueAlbum> Albums { get; } = new List<CatalogueAlbum>();
    }

    public sealed class CatalogueAlbum
    {
        public string Artist { get; set; }
        public string Title { get; set; }
        /// <summary>-1 when unknown.</summary>
        public short Year { get; set; }
        public string AmazonId { get; set; }
        public string MusicBrainzId { get; set; }
        public List<CatalogueTrack> Tracks { get; } = new List<CatalogueTrack>();
    }

    public sealed class CatalogueTrack
    {
        public CatalogueAlbum Album { get; set; }
        public ushort Sequence { get; set; }
        public string Title { get; set; }
        public List<CatalogueSource> Sources { get; } = new List<CatalogueSource>();
    }

    public sealed class CatalogueSource
    {
        public CatalogueTrack Track { get; set; }
        public string Plugin { get; set; }
        /// <summary>The title as the source spells it: track numbers, artist prefixes, brackets, extensions.</summary>
        public string RawTitle { get; set; }
        public int Bitrate { get; set; }
        /// <summary>0-100.</summary>
        public int Rating { get; set; }
        public bool IsVideo { get; set; }
    }

    public sealed class MusicCatalogue
    {
        private static readonly object sharedLock = new object();
        private static MusicCatalogue shared;

        public List<CatalogueArtist> Artists { get; } = new List<CatalogueArtist>();
        public List<CatalogueAlbum> Albums { get; } = new List<CatalogueAlbum>();
        /// <summary>The user's music files ("Artist - Title.ext"), relative to the music folder.</summary>
        public List<string> CollectionFiles { get; } = new List<string>();
        /// <summary>The plug-ins whose run meets a login or a captcha: name, needs login, needs captcha.</summary>
        public List<Tuple<string, bool, bool>> PromptingPlugins { get; } = new List<Tuple<string, bool, bool>>();

        public static string DefaultPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "MusicCatalogue.xml"); }
        }

        /// <summary>The catalogue beside the program, loaded once.</summary>
        public static MusicCatalogue Default
        {
            get
            {
                lock (sharedLock)
                {
                    if (shared == null)
                        shared = Load(DefaultPath);
                    return shared;
                }
            }
        }

        public static MusicCatalogue Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            MusicCatalogue catalogue = new MusicCatalogue();
            foreach (XElement a in root.Elements("artist"))
            {
                CatalogueArtist artist = new CatalogueArtist();
                artist.Name = (string)a.Attribute("name");
                artist.Appearances = (int?)a.Attribute("appearances") ?? 0;
                artist.Genres.AddRange(SplitList((string)a.Attribute("genres")));
                artist.Similar.AddRange(SplitList((string)a.Attribute("similar")));
                foreach (XElement al in a.Elements("album"))
                {
                    CatalogueAlbum album = new CatalogueAlbum();
                    album.Artist = artist.Name;
                    album.Title = (string)al.Attribute("title");
                    album.Year = (short?)(int?)al.Attribute("year") ?? -1;
                    album.AmazonId = (string)al.Attribute("amazonId") ?? "";
                    album.MusicBrainzId = (string)al.Attribute("mbId") ?? "";
                    foreach (XElement t in al.Elements("track"))
                    {
                        CatalogueTrack track = new CatalogueTrack();
                        track.Album = album;
                        track.Sequence = (ushort)((int?)t.Attribute("seq") ?? 0);
                        track.Title = (string)t.Attribute("title");
                        foreach (XElement s in t.Elements("source"))
                        {
                            CatalogueSource source = new CatalogueSource();
                            source.Track = track;
                            source.Plugin = (string)s.Attribute("plugin") ?? "";
                            source.RawTitle = (string)s.Attribute("raw");
                            source.Bitrate = (int?)s.Attribute("bitrate") ?? 0;
                            source.Rating = (int?)s.Attribute("rating") ?? 0;
                            source.IsVideo = (bool?)s.Attribute("video") ?? false;
                            track.Sources.Add(source);
                        }
                        album.Tracks.Add(track);
                    }
                    artist.Albums.Add(album);
                    catalogue.Albums.Add(album);
                }
                catalogue.Artists.Add(artist);
            }
            foreach (XElement p in root.Elements("plugin"))
                catalogue.PromptingPlugins.Add(Tuple.Create((string)p.Attribute("name"),
                    (bool?)p.Attribute("login") ?? false, (bool?)p.Attribute("captcha") ?? false));
            XElement collection = root.Element("collection");
            if (collection != null)
                foreach (XElement f in collection.Elements("file"))
                    catalogue.CollectionFiles.Add(f.Value.Trim());
            return catalogue;
        }

        /// <summary>The artist of that name, ignoring case; null if the catalogue has none.</summary>
        public CatalogueArtist FindArtist(string name)
        {
            foreach (CatalogueArtist artist in Artists)
                if (String.Compare(artist.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                    return artist;
            return null;
        }

        private static IEnumerable<string> SplitList(string value)
        {
            List<string> result = new List<string>();
            if (!String.IsNullOrEmpty(value))
                foreach (string part in value.Split(';'))
                    if (part.Trim().Length > 0)
                        result.Add(part.Trim());
            return result;
        }
    }
}
