/*
 * Binding converter that maps a text status to an image file name: "In-progress" gives the pencil
 * icon and any other value gives the tick icon.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class InProgressToStringConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string txt = (string)value;

            // Exact, case-sensitive match, so a null or differently cased text also gets
            // "icon_tick.png".
            if (txt == "In-progress")
            {
                return "icon_pencil_3_x.png";
            }
            else
            {
                return "icon_tick.png";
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
