/*
 * Loads the program's bitmaps from PNG resources embedded in this assembly, one property per
 * image.
 */
using System.Drawing;

namespace CytaRo.Properties
{
	/// <summary>
	/// The program's bitmaps, embedded as PNG (CytaRo.Properties.&lt;name&gt;.png).
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap albums { get { return Load("albums"); } }
		internal static Bitmap cover_loading { get { return Load("cover_loading"); } }
		internal static Bitmap no_cover { get { return Load("no_cover"); } }
		internal static Bitmap rating_stars { get { return Load("rating_stars"); } }

		internal static Bitmap Load(string name)
		{
			// The resource name comes from the argument: "albums" reads
			// CytaRo.Properties.albums.png; every call returns a new Bitmap.
			return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("CytaRo.Properties." + name + ".png"));
		}
	}
}
