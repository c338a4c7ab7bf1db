/*
 * Maps a null binding value to false and any other value to true; ConvertBack throws, so only
 * one-way bindings are supported.
 */
using System;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class NullHiddenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null ? false : true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
