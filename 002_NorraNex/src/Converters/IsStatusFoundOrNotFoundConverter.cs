/*
 * Binding converter that yields true for an asset whose status is FOUND or NOTFOUND, and false for
 * every other AssetStatusEnum value.
 */
using NorraNex.Models.Conversion;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorraNex.Converters
{
    public class IsStatusFoundOrNotFoundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing a null or non-enum value throws, so the source must be an AssetStatusEnum.
            AssetStatusEnum status = (AssetStatusEnum)value;
            if(status == AssetStatusEnum.FOUND || status == AssetStatusEnum.NOTFOUND)
            {
                return true;
            }
            
            return false;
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
