using System;
using System.Windows.Controls;
using BelsaTra.ArtistBrowser;

namespace CytaRo.ArtistBrowser
{
	class SortTracksByTitle : CustomSort
	{
		public override int Compare(object obj1, object obj2)
		{
			ArtistTitleItemInterface t1 = (ArtistTitleItemInterface)obj1;
			ArtistTitleItemInterface t2 = (ArtistTitleItemInterface)obj2;

			// Ties on Title are broken by Artist, ascending in either direction.
			int b = String.Compare(t1.Title, t2.Title, true);
			if (b == 0)
				return String.Compare(t1.Artist, t2.Artist, true);
			else
				return ApplySortDirrectionOnCompareResult(b);
		}
	}
}
