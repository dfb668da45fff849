/*
 * Value converter that turns any bound value into a boolean: true when the value is present, false
 * when it is null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.Converters
{
    public class IsNotNull : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
