// Stand-in for the native wishlist behind the wishlist component (the wish-hunting engine's list of
// wishes, which tells its IWishlistChangedListener list after each change): wishes for artists,
// albums and tracks, kept in a plain XML file. Artist and title compare without regard to case.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using ManagedInterfaces;

namespace Wishlist
{
    public sealed class WishlistStore
    {
        public const string Artist = "artist";
        public const string Album = "album";
        public const string Track = "track";

        private readonly string path;
        /// <summary>Each wish as { kind, artist, title }; an artist wish has the title "".</summary>
        private readonly List<string[]> wishes = new List<string[]>();
        private readonly List<IWishlistChangedListener> listeners = new List<IWishlistChangedListener>();

        /// <summary>Wishlist.xml in the user's CytaRo data folder.</summary>
        public static string DefaultPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CytaRo", "Wishlist.xml"); }
        }

        /// <summary>Loads the wishes saved at path, if the file exists.</summary>
        public WishlistStore(string path)
        {
            this.path = path;
            if (File.Exists(path))
                foreach (XElement wish in XDocument.Load(path).Root.Elements())
                    wishes.Add(new string[] { wish.Name.LocalName, (string)wish.Attribute("artist") ?? "", (string)wish.Attribute("title") ?? "" });
        }

        public void AddListener(IWishlistChangedListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveListener(IWishlistChangedListener listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>kind is Artist, Album or Track; title is the album's or track's, "" for an artist.</summary>
        public bool Contains(string kind, string artist, string title)
        {
            return IndexOf(kind, artist, title) >= 0;
        }

        public void Add(string kind, string artist, string title)
        {
            if (IndexOf(kind, artist, title) < 0)
            {
                wishes.Add(new string[] { kind, artist, title ?? "" });
                Changed();
            }
        }

        public void Remove(string kind, string artist, string title)
        {
            int index = IndexOf(kind, artist, title);
            if (index >= 0)
            {
                wishes.RemoveAt(index);
                Changed();
            }
        }

        private int IndexOf(string kind, string artist, string title)
        {
            for (int i = 0; i < wishes.Count; i++)
                if (wishes[i][0] == kind && String.Equals(wishes[i][1], artist, StringComparison.OrdinalIgnoreCase)
                    && String.Equals(wishes[i][2], title ?? "", StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        /// <summary>Saves the file, then tells the listeners in order.</summary>
        private void Changed()
        {
            XElement root = new XElement("wishlist");
            foreach (string[] wish in wishes)
                root.Add(new XElement(wish[0], new XAttribute("artist", wish[1]), new XAttribute("title", wish[2])));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            root.Save(path);
            foreach (IWishlistChangedListener listener in listeners.ToArray())
                listener.UpdateAfterWishlistChanged();
        }
    }
}
