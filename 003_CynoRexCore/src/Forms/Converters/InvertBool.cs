/*
 * Value converter that negates a boolean in both directions; since negation undoes itself,
 * ConvertBack simply reuses Convert.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.Converters
{
    public class InvertBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var asBool = value as bool?;
            // Null and non-bool inputs both fail the bool? cast and end here with an exception.
            if (asBool == null)
                throw new Exception("InvertBool called for a non-boolean type value");

            return !asBool;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
