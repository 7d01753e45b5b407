using System.Drawing;

namespace CytaRo.ArtistBrowser
{
	/// <summary>
	/// The artist browser's texts and its icon (embedded as CytaRo.ArtistBrowser.TrackInDbIcon.png).
	/// </summary>
	internal static class Resources
	{
		internal static string ArtistBrowserTitle { get { return "Artist Browser"; } }
		internal static string ArtistBrowserArtistTitle { get { return " - {0}"; } }
		internal static string TopArtists { get { return "Top artists"; } }
		internal static string SimilarTo { get { return "Similar to {0}"; } }

		internal static Bitmap TrackInDbIcon
		{
			get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("CytaRo.ArtistBrowser.TrackInDbIcon.png")); }
		}
	}
}
