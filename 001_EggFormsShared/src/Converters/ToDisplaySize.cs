/*
 * Turns a bound list of ProductDto into a size for Xamarin.Forms binding and supports only the
 * one-way conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Egg.Wire.Domain.Catalog;
using Xamarin.Forms;

namespace Egg.Forms.Shared.Converters
{
    public class ToDisplaySize : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives 0, a one-item list gives 0 and a two-item list gives 1000; any other
            // non-null type fails the cast.
            return value != null ? ((IList<ProductDto>)value).Count > 1 ? 1000: 0 : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
