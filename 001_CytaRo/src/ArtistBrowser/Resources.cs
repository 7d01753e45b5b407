/*
 * Supplies the artist browser's fixed texts, two of them format strings with one {0} slot, and its
 * icon read from a resource embedded in this assembly.
 */
using System.Drawing;

namespace CytaRo.ArtistBrowser
{
	/// <summary>
	/// The artist browser's texts and its icon (embedded as CytaRo.ArtistBrowser.TrackInDbIcon.png).
	/// </summary>
	public static class Resources
	{
		public static string ArtistBrowserTitle { get { return "Artist Browser"; } }
		public static string ArtistBrowserArtistTitle { get { return " - {0}"; } }
		public static string TopArtists { get { return "Top artists"; } }
		public static string SimilarTo { get { return "Similar to {0}"; } }

		internal static Bitmap TrackInDbIcon
		{
			// Every read makes a new Bitmap from a new stream, so each caller owns the instance it
			// gets and disposes it.
			get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("CytaRo.ArtistBrowser.TrackInDbIcon.png")); }
		}
	}
}
