using System;
using System.Windows.Controls;
using BelsaTra.ArtistBrowser;

namespace CytaRo.ArtistBrowser
{
	class SortTracksByDBIcon : CustomSort
	{
		public override int Compare(object obj1, object obj2)
		{
			ArtistTitleItemInterface t1 = (ArtistTitleItemInterface)obj1;
			ArtistTitleItemInterface t2 = (ArtistTitleItemInterface)obj2;

			// Tracks with the icon (IsTrackInDB) come first; ties by artist, then title,
			// ascending in either direction.
			if (t1.IsTrackInDB != t2.IsTrackInDB)
				return ApplySortDirrectionOnCompareResult(t1.IsTrackInDB ? -1 : 1);
			int b = String.Compare(t1.Artist, t2.Artist, true);
			return b != 0 ? b : String.Compare(t1.Title, t2.Title, true);
		}
	}
}
