/*
 * Binding converter that shows the sharing flag as the label "On" or "Off".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class IsSharingOnConverter : IValueConverter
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
