using System;
using System.Windows.Controls;
using BelsaTra.ArtistBrowser;

namespace CytaRo.ArtistBrowser
{
	class SortTracksByMOIcon : CustomSort
	{
		public override int Compare(object obj1, object obj2)
		{
			ArtistTitleItemInterface t1 = (ArtistTitleItemInterface)obj1;
			ArtistTitleItemInterface t2 = (ArtistTitleItemInterface)obj2;

			// Tracks with the icon (IsTrackInMO) come first; ties by artist, then title,
			// ascending in either direction.
			if (t1.IsTrackInMO != t2.IsTrackInMO)
				return ApplySortDirrectionOnCompareResult(t1.IsTrackInMO ? -1 : 1);
			int b = String.Compare(t1.Artist, t2.Artist, true);
			return b != 0 ? b : String.Compare(t1.Title, t2.Title, true);
		}
	}
}
