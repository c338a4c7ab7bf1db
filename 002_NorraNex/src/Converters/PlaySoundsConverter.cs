/*
 * Turns a boolean binding value into the label "On" or "Off". The value is unboxed directly, so
 * null or a non-bool throws, and ConvertBack is unsupported.
 */
using System;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class PlaySoundsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if((bool)value)
            {
                return "On";
            }
            return "Off";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
