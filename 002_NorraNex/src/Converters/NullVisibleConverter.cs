/*
 * Binding converter that gives true when the bound value is null and false otherwise, e.g. to show
 * a placeholder until data arrives.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class NullVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value == null ? true : false);
        }

        /// <summary>
        /// Throws on every call, so only one-way bindings can use this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
