/*
 * Orders tracks by case-insensitive artist with the sort direction applied; ties fall back to
 * case-insensitive title, which is returned without applying the direction.
 */
using System;
using System.Windows.Controls;
using BelsaTra.ArtistBrowser;

namespace CytaRo.ArtistBrowser
{
	class SortTracksByArtist : CustomSort
	{
		public override int Compare(object obj1, object obj2)
		{
			ArtistTitleItemInterface t1 = (ArtistTitleItemInterface)obj1;
			ArtistTitleItemInterface t2 = (ArtistTitleItemInterface)obj2;

			int b = String.Compare(t1.Artist, t2.Artist, true);
			if (b == 0)
				return String.Compare(t1.Title, t2.Title, true);
			else
				return ApplySortDirrectionOnCompareResult(b);
		}
	}
}
