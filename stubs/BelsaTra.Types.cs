// Stand-in for the maker's BelsaTra.Types library (not available): the XYType pair the skin code uses.
using System;

namespace BelsaTra.Types
{
	/// <summary>
	/// A mutable x,y pair (position, size or offset) in skin units.
	/// </summary>
	public class XYType
	{
		public double x, y;

		public XYType(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public int intX()
		{
			return Convert.ToInt32(x);
		}

		public int intY()
		{
			return Convert.ToInt32(y);
		}
	}
}
