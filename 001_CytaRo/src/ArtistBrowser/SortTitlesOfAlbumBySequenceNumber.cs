using System;
using System.Windows.Controls;
using BelsaTra.ArtistBrowser;

namespace CytaRo.ArtistBrowser
{
	class SortTitlesOfAlbumBySequenceNumber : CustomSort
	{
		public override int Compare(object obj1, object obj2)
		{
			ArtistTitleItemInterface t1 = (ArtistTitleItemInterface)obj1;
			ArtistTitleItemInterface t2 = (ArtistTitleItemInterface)obj2;

			// Ties on the sequence number are broken by Title, ascending in either direction.
			int b = t1.SequenceNumber - t2.SequenceNumber;
			if (b == 0)
				return String.Compare(t1.Title, t2.Title, true);
			else
				return ApplySortDirrectionOnCompareResult(b);
		}
	}
}
