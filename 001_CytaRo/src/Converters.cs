/*
 * Two one-way value converters for bindings that derive a double, such as a width; neither
 * converts back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CytaRo.Converters
{
	/// <summary>
	/// value - parameter, both read as doubles.
	/// </summary>
	public class DoubleSubtractConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Both sides are parsed culture-invariantly, so a XAML parameter "12.5" on a value of
			// 100 gives 87.5 whatever the UI culture is.
			return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) - System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("Not supported!");
		}
	}

	/// <summary>
	/// From a Visibility: the width less the subtrahend when Visible, else the whole width.
	/// </summary>
	public class DoubleSubtractIfVisibleConverter : IValueConverter
	{
		/// <summary>
		/// Set by Initialize before use; both stay 0 until then.
		/// </summary>
		private double width, subtract;

		public void Initialize(double width, double subtract)
		{
			this.width = width;
			this.subtract = subtract;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any value that is not a Visibility, null included, counts as not Visible: with width
			// 200 and subtract 20, Visible gives 180 and Hidden or Collapsed gives 200.
			return (value is Visibility && (Visibility)value == Visibility.Visible) ? width - subtract : width;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("Not supported!");
		}
	}
}
