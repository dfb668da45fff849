namespace Egg.Wire.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for null, empty or white-space-only text.
        /// </summary>
        public static bool IsBlank(this string value) => string.IsNullOrWhiteSpace(value);

        /// <summary>
        /// The text itself, or null when it is blank.
        /// </summary>
        public static string WhitespaceToNull(this string value) => value.IsBlank() ? null : value;
    }
}
