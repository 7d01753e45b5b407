using System.Collections;

namespace CytaRo
{
	/// <summary>
	/// Base of the list views' custom sorts: a comparer that can switch its sort direction.
	/// </summary>
	public abstract class CustomSort : IComparer
	{
		private bool descending = false;

		public abstract int Compare(object obj1, object obj2);

		protected int ApplySortDirrectionOnCompareResult(int result)
		{
			return descending ? -result : result;
		}

		public void SwitchSortDirection()
		{
			descending = !descending;
		}
	}
}
