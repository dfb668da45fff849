/*
 * Converts between decimal values and their text for Xamarin.Forms bindings, handing back anything
 * it cannot convert unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Egg.Forms.Shared.Converters
{
    public class DecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is decimal)
            {
                return value.ToString();
            }
            
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // A non-string value becomes null here, so parsing fails and the input is returned as
            // is; "12.5" yields 12.5m, while "abc" comes back as "abc".
            if(decimal.TryParse(value as string, out var result))
                return result;

            return value;
        }
    }
}
