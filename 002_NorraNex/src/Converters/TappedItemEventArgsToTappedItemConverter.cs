/*
 * Unwraps the Item of an ItemTappedEventArgs so a binding receives the tapped object rather than
 * the event arguments. Null or any other type of value gives null, and converting back throws.
 */
using System;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class TappedItemEventArgsToTappedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null)
            {
                var e = value as ItemTappedEventArgs;
                if(e != null)
                {
                    return e.Item;
                }
                return null;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
