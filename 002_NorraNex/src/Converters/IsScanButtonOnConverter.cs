/*
 * Binding converter that shows a bool as the label "On" or "Off", e.g. for the scan button state.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class IsScanButtonOnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing a null or non-bool value throws, so the bound source must be a bool.
            bool isOn = (bool)value;

            if (isOn)
            {
                return "On";
            }
            else
            {
                return "Off";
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
