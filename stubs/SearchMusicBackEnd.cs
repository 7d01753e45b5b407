// Stand-in for the native search music business logic (the music search back end of the original
// program, reached through CProxyToSearchMusicNativeBusinessLogic and the CSMTrackItem hits it
// hands out). It answers from the local MusicCatalogue: a search finds the sources whose artist
// and raw title hold every word of the query; the metadata side lists an artist's albums with
// their tracks. The native structs hold a GCHandle to the catalogue or hit. A search runs the
// plug-ins its hits come from through the plug-in host, where one is set: a plug-in whose run meets
// a login or a captcha waits for the user's answer, and its hits are dropped when it is cancelled.
// CTrackNameParser stays an empty native struct: the title rules are TrackNameNormalizer's own.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ManagedInterfaces;
using MusicServices;

public struct CTrackNameParser
{
}

/// <summary>One hit of a search; freed with CProxyToSearchMusicNativeBusinessLogic.FreeTrackItem.</summary>
public struct CSMTrackItem
{
    internal IntPtr hit;
}

public struct CProxyToSearchMusicNativeBusinessLogic
{
    private IntPtr catalogue;

    /// <summary>The plug-in host the kernel joins to the back end; none, no plug-in is run.</summary>
    internal static CPluginHost PluginHost;

    public static unsafe CProxyToSearchMusicNativeBusinessLogic* Create(MusicCatalogue catalogue)
    {
        CProxyToSearchMusicNativeBusinessLogic* proxy =
            (CProxyToSearchMusicNativeBusinessLogic*)Marshal.AllocHGlobal(sizeof(CProxyToSearchMusicNativeBusinessLogic));
        proxy->catalogue = GCHandle.ToIntPtr(GCHandle.Alloc(catalogue));
        return proxy;
    }

    public static unsafe void Release(CProxyToSearchMusicNativeBusinessLogic* proxy)
    {
        GCHandle.FromIntPtr(proxy->catalogue).Free();
        Marshal.FreeHGlobal((IntPtr)proxy);
    }

    private MusicCatalogue Catalogue
    {
        get { return (MusicCatalogue)GCHandle.FromIntPtr(catalogue).Target; }
    }

    /// <summary>
    /// The sources whose artist and raw title together hold every word of the text, ignoring case.
    /// </summary>
    public unsafe CSMTrackItem*[] Search(string text)
    {
        List<string> words = new List<string>(text.ToLowerInvariant().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
        List<CatalogueSource> found = new List<CatalogueSource>();
        foreach (CatalogueAlbum album in Catalogue.Albums)
            foreach (CatalogueTrack track in album.Tracks)
                foreach (CatalogueSource source in track.Sources)
                {
                    string haystack = (album.Artist + " " + source.RawTitle).ToLowerInvariant();
                    if (words.Count > 0 && words.TrueForAll(w => haystack.Contains(w)))
                        found.Add(source);
                }
        if (PluginHost != null)
            foreach (Tuple<string, bool, bool> plugin in Catalogue.PromptingPlugins)
                if (found.Exists(f => f.Plugin == plugin.Item1) && !PluginHost.RunPlugin(plugin.Item1, plugin.Item2, plugin.Item3))
                    found.RemoveAll(f => f.Plugin == plugin.Item1);
        CSMTrackItem*[] result = new CSMTrackItem*[found.Count];
        for (int i = 0; i < found.Count; i++)
            result[i] = NewTrackItem(found[i]);
        return result;
    }

    /// <summary>The albums of the artist (name compared ignoring case), empty if unknown.</summary>
    public List<CatalogueAlbum> GetAlbums(string artist)
    {
        CatalogueArtist found = Catalogue.FindArtist(artist);
        return found == null ? new List<CatalogueAlbum>() : found.Albums;
    }

    /// <summary>The album of that artist and title, or null.</summary>
    public CatalogueAlbum GetAlbum(string artist, string title)
    {
        foreach (CatalogueAlbum album in GetAlbums(artist))
            if (String.Compare(album.Title, title, StringComparison.OrdinalIgnoreCase) == 0)
                return album;
        return null;
    }

    /// <summary>A hit for each source of the track.</summary>
    public unsafe CSMTrackItem*[] GetTrackItems(CatalogueTrack track)
    {
        CSMTrackItem*[] result = new CSMTrackItem*[track.Sources.Count];
        for (int i = 0; i < result.Length; i++)
            result[i] = NewTrackItem(track.Sources[i]);
        return result;
    }

    public unsafe void FreeTrackItem(CSMTrackItem* item)
    {
        GCHandle.FromIntPtr(item->hit).Free();
        Marshal.FreeHGlobal((IntPtr)item);
    }

    private static unsafe CSMTrackItem* NewTrackItem(CatalogueSource source)
    {
        CSMTrackItem* item = (CSMTrackItem*)Marshal.AllocHGlobal(sizeof(CSMTrackItem));
        item->hit = GCHandle.ToIntPtr(GCHandle.Alloc(new SMTrackItem(source)));
        return item;
    }
}

/// <summary>
/// A hit of the search back end: its catalogue source and where the work on it stands. Reads
/// through the static accessors, as the native item's.
/// </summary>
public sealed class SMTrackItem
{
    private readonly CatalogueSource source;

    /// <summary>Where the work on the hit stands; None until something processes it.</summary>
    public ProcessingState State;
    /// <summary>0-100 while processing.</summary>
    public int Progress;

    internal SMTrackItem(CatalogueSource source)
    {
        this.source = source;
    }

    public static unsafe SMTrackItem Of(CSMTrackItem* item)
    {
        return (SMTrackItem)GCHandle.FromIntPtr(item->hit).Target;
    }

    public static unsafe string GetArtist(CSMTrackItem* item) { return Of(item).source.Track.Album.Artist; }
    public static unsafe string GetTitle(CSMTrackItem* item) { return Of(item).source.RawTitle; }
    public static unsafe string GetPlugin(CSMTrackItem* item) { return Of(item).source.Plugin; }
    public static unsafe CatalogueAlbum GetAlbum(CSMTrackItem* item) { return Of(item).source.Track.Album; }
    public static unsafe ushort GetSequenceNumber(CSMTrackItem* item) { return Of(item).source.Track.Sequence; }
    public static unsafe bool IsVideo(CSMTrackItem* item) { return Of(item).source.IsVideo; }
    public static unsafe int GetBitrate(CSMTrackItem* item) { return Of(item).source.Bitrate; }
    public static unsafe int GetRating(CSMTrackItem* item) { return Of(item).source.Rating; }
    public static unsafe ProcessingState GetState(CSMTrackItem* item) { return Of(item).State; }
    public static unsafe bool IsProcessed(CSMTrackItem* item) { return Of(item).State > ProcessingState.None; }
    public static unsafe int GetProgress(CSMTrackItem* item) { return Of(item).Progress; }

    /// <summary>The state as text, "" while nothing happens.</summary>
    public static unsafe string GetStatus(CSMTrackItem* item)
    {
        ProcessingState state = Of(item).State;
        return state == ProcessingState.None ? String.Empty : state.ToString();
    }
}
