/*
 * Binding converter that maps a bool to a light image name: true gives "light_off.png" and false
 * gives "light_on.jpg".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class LightOnToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing a null or non-bool value throws, so the bound source must be a bool.
            bool isOn = (bool)value;

            if (isOn == true)
            {
                return "light_off.png";
            }
            else
            {
                return "light_on.jpg";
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
