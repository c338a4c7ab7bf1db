/*
 * Picks a hex color string from a boolean, gray for true and blue for false. The value is unboxed
 * directly, so it must be a bool, and ConvertBack is not supported.
 */
using System;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class ScannerAnalyzingIndicatorColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return "#A0A0A0"; //LightGray
            }
            return "#255bc7"; // lightblue
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
