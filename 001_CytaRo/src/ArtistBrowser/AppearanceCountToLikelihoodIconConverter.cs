using System;
using System.Globalization;
using System.Windows.Data;

namespace CytaRo.ArtistBrowser
{
	/// <summary>
	/// Maps an artist's appearance count onto one of iconCount likelihood icons: 0 for no
	/// appearance up to iconCount - 1 for the highest count.
	/// </summary>
	public class AppearanceCountToLikelihoodIconConverter : IValueConverter
	{
		private int maxAppearance = 1, iconCount = 1;

		public void Initialize(int maxAppearance, int iconCount)
		{
			this.maxAppearance = Math.Max(maxAppearance, 1);
			this.iconCount = Math.Max(iconCount, 1);
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int count = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
			return Math.Min(Math.Max(count, 0), maxAppearance) * (iconCount - 1) / maxAppearance;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("Not supported!");
		}
	}
}
