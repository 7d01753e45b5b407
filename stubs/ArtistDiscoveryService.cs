// Stand-in for the online music metadata / artist discovery service the artist browser asks (and
// for the music organizer's list of the user's collection): answers from the local MusicCatalogue
// (stubs/MusicCatalogue.xml) with artists and titles by prefix, an artist's albums and tracks,
// similar artists, artists by genre and the top artists, ordered by appearance count.
using System;
using System.Collections.Generic;
using System.IO;

namespace MusicServices
{
    public sealed class ArtistDiscoveryService
    {
        private readonly MusicCatalogue catalogue;

        public ArtistDiscoveryService(MusicCatalogue catalogue)
        {
            this.catalogue = catalogue;
        }

        public int GetMaxAppearance()
        {
            int max = 0;
            foreach (CatalogueArtist artist in catalogue.Artists)
                max = Math.Max(max, artist.Appearances);
            return max;
        }

        /// <summary>0 for an artist the catalogue does not know.</summary>
        public int GetAppearanceCount(string artist)
        {
            CatalogueArtist found = catalogue.FindArtist(artist);
            return found == null ? 0 : found.Appearances;
        }

        /// <summary>Up to max artists whose name starts with prefix (ignoring case), most seen first.</summary>
        public List<CatalogueArtist> GetArtistsStartingWith(string prefix, int max)
        {
            return Top(catalogue.Artists.FindAll(a => a.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)), max);
        }

        /// <summary>Up to max tracks whose title starts with prefix (ignoring case).</summary>
        public List<CatalogueTrack> GetTracksStartingWith(string prefix, int max)
        {
            List<CatalogueTrack> result = GetTracks(t => t.Title.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
            return result.GetRange(0, Math.Min(max, result.Count));
        }

        /// <summary>The tracks whose artist or title contains text (ignoring case); "" gives all.</summary>
        public List<CatalogueTrack> GetTracksContaining(string text)
        {
            return GetTracks(t => t.Album.Artist.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                || t.Title.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>The artist's albums; none for an unknown artist.</summary>
        public List<CatalogueAlbum> GetAlbums(string artist)
        {
            CatalogueArtist found = catalogue.FindArtist(artist);
            return found == null ? new List<CatalogueAlbum>() : new List<CatalogueAlbum>(found.Albums);
        }

        /// <summary>
        /// Up to max artists similar to any of the given ones, not among them, most seen first;
        /// with none given, the top artists. Names the catalogue holds no entry for count 0.
        /// </summary>
        public List<CatalogueArtist> GetSimilarArtists(IList<string> artists, int max)
        {
            if (artists.Count == 0)
                return Top(new List<CatalogueArtist>(catalogue.Artists), max);
            List<CatalogueArtist> result = new List<CatalogueArtist>();
            foreach (string name in artists)
            {
                CatalogueArtist artist = catalogue.FindArtist(name);
                if (artist == null)
                    continue;
                foreach (string similar in artist.Similar)
                {
                    bool known = result.Exists(a => String.Equals(a.Name, similar, StringComparison.OrdinalIgnoreCase));
                    foreach (string given in artists)
                        known |= String.Equals(given, similar, StringComparison.OrdinalIgnoreCase);
                    if (!known)
                    {
                        CatalogueArtist entry = catalogue.FindArtist(similar);
                        if (entry == null)
                        {
                            entry = new CatalogueArtist();
                            entry.Name = similar;
                        }
                        result.Add(entry);
                    }
                }
            }
            return Top(result, max);
        }

        /// <summary>Up to max artists of the genre (ignoring case), most seen first; "" gives the top artists.</summary>
        public List<CatalogueArtist> GetArtistsByGenre(string genre, int max)
        {
            return Top(catalogue.Artists.FindAll(a => genre.Length == 0
                || a.Genres.Exists(g => String.Equals(g, genre, StringComparison.OrdinalIgnoreCase))), max);
        }

        /// <summary>All genres, sorted.</summary>
        public List<string> GetGenres()
        {
            List<string> genres = new List<string>();
            foreach (CatalogueArtist artist in catalogue.Artists)
                foreach (string genre in artist.Genres)
                    if (!genres.Exists(g => String.Equals(g, genre, StringComparison.OrdinalIgnoreCase)))
                        genres.Add(genre);
            genres.Sort(StringComparer.OrdinalIgnoreCase);
            return genres;
        }

        /// <summary>The artists of the user's music files ("Artist - Title.ext"), each once.</summary>
        public List<string> GetCollectionArtists()
        {
            List<string> artists = new List<string>();
            foreach (string file in catalogue.CollectionFiles)
            {
                string name = Path.GetFileNameWithoutExtension(file);
                int dash = name.IndexOf(" - ");
                string artist = dash > 0 ? name.Substring(0, dash).Trim() : "";
                if (artist.Length > 0 && !artists.Exists(a => String.Equals(a, artist, StringComparison.OrdinalIgnoreCase)))
                    artists.Add(artist);
            }
            return artists;
        }

        /// <summary>Whether the user's music files hold "artist - title" (ignoring case and extension).</summary>
        public bool IsInCollection(string artist, string title)
        {
            string wanted = artist + " - " + title;
            foreach (string file in catalogue.CollectionFiles)
                if (String.Equals(Path.GetFileNameWithoutExtension(file).Trim(), wanted, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        private List<CatalogueTrack> GetTracks(Predicate<CatalogueTrack> match)
        {
            List<CatalogueTrack> result = new List<CatalogueTrack>();
            foreach (CatalogueAlbum album in catalogue.Albums)
                result.AddRange(album.Tracks.FindAll(match));
            return result;
        }

        private static List<CatalogueArtist> Top(List<CatalogueArtist> artists, int max)
        {
            // a stable sort, so equal counts keep the catalogue's order
            List<CatalogueArtist> sorted = new List<CatalogueArtist>();
            foreach (CatalogueArtist artist in artists)
            {
                int index = sorted.FindIndex(a => a.Appearances < artist.Appearances);
                sorted.Insert(index < 0 ? sorted.Count : index, artist);
            }
            return sorted.GetRange(0, Math.Min(max, sorted.Count));
        }
    }
}
