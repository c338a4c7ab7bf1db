/*
 * Binding converter that negates a bool, giving false while auto scan is on and true while it is
 * off, e.g. to turn off a manual scan button.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class AutoScanStateToScanButtonStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing a null or non-bool value throws, so the bound source must be a bool.
            bool isAutoScan = (bool)value;

            if (isAutoScan == true)
            {
                return false;
            }
            else
            {
                return true;
            }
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
