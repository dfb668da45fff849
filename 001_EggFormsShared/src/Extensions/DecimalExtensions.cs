/*
 * Formats a decimal as a taka price: rounded to whole units and digit-grouped per the current
 * culture.
 */
namespace Egg.Forms.Shared.Extensions
{
    using System;

    public static class DecimalExtensions
    {
        public static string ToPriceFormattedString(this decimal value)
        {
            // Math.Round defaults to banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4; 1234.6
            // shows as "৳ 1,235" under en-US.
            return "৳ " + Math.Round(value, 0).ToString("N0", System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
