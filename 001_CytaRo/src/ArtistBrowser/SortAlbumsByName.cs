/*
 * Orders album items by case-insensitive name with the sort direction applied; when years differ,
 * an item whose Year is -1 comes first whatever the direction.
 */
using System;
using System.Windows.Controls;
using BelsaTra.ArtistBrowser;

namespace CytaRo.ArtistBrowser
{
	class SortAlbumsByName : CustomSort
	{
		public override int Compare(object obj1, object obj2)
		{
			AlbumItemInterface t1 = (AlbumItemInterface)obj1;
			AlbumItemInterface t2 = (AlbumItemInterface)obj2;

			if (t1.Year != t2.Year)
			{
				if (t1.Year == -1)
					return -1;
				else if (t2.Year == -1)
					return 1;
			}

			int b = String.Compare(t1.Album, t2.Album, true);

			return ApplySortDirrectionOnCompareResult(b);
		}
	}
}
