/*
 * Supplies small value mappings for the buy-now UI. A WPF one-way binding converter turns a double
 * into a bool by comparing it with a configurable threshold. A static helper maps product ids to
 * view values and view values to display names. Unknown enum values fall back to Undefined or to a
 * placeholder string instead of throwing.
 */
using System;
using System.Windows.Data;
using System.Text;

namespace BelsaTra.License.BuyNow
{
    /**
    * Converts a double value into a bool value by comparing it with a cutoff value
    *     value > cutoff -> true, otherwise false
    */
    internal class CutoffConverter : IValueConverter
    {
        /// <summary>
        /// Threshold used by Convert; it defaults to 0 unless set in XAML or code. Example: with
        /// Cutoff 100, the value 100 gives false because the test is strictly greater, and 100.5
        /// gives true.
        /// </summary>
        public double Cutoff { get; set; }

        object IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast needs a boxed double, so a bound int or null makes this line
            // throw.
            return (double)value > this.Cutoff;
        }

        object IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new System.NotSupportedException();
        }
    }

    internal class BuyNowConvert
    {
        public static string ToString(TormeraView view)
        {
            switch (view)
            {
                case TormeraView.TormeraOne:
                    return "TormeraOne";
                case TormeraView.Tunebite:
                    return "Tormera Tunebite";
                case TormeraView.Radiotracker:
                    return "Tormera Radiotracker";
                case TormeraView.Mediaraptor:
                    return "Tormera Mediaraptor";
                default:
                    return "<undefined>";
            }
        }

        /// <summary>
        /// Product ids without a case map to Undefined, which ToString above renders as
        /// "&lt;undefined&gt;".
        /// </summary>
        public static TormeraView ToTormeraView(TormeraProductId product)
        {
            switch (product)
            {
                case TormeraProductId.TormeraOne:       return TormeraView.TormeraOne;
                case TormeraProductId.Tunebite:         return TormeraView.Tunebite;
                case TormeraProductId.Radiotracker:     return TormeraView.Radiotracker;
                case TormeraProductId.Mediaraptor:      return TormeraView.Mediaraptor;
                default:
                    return TormeraView.Undefined;
            }
        }

    }
}
