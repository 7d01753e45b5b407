using System;
using System.Windows.Controls;
using BelsaTra.ArtistBrowser;

namespace CytaRo.ArtistBrowser
{
	class SortAlbumsByYear : CustomSort
	{
		public override int Compare(object obj1, object obj2)
		{
			AlbumItemInterface t1 = (AlbumItemInterface)obj1;
			AlbumItemInterface t2 = (AlbumItemInterface)obj2;

			// Albums whose Year is -1 (the 'all' entry too) come first in either direction; the
			// same year is ordered by name, later years first.
			if (t1.Year == t2.Year)
				return String.Compare(t1.Album, t2.Album, true);
			if (t1.Year == -1)
				return -1;
			if (t2.Year == -1)
				return 1;

			return ApplySortDirrectionOnCompareResult(t2.Year - t1.Year);
		}
	}
}
