/*
 * String helpers for display text: splitting camel case into words, removing one known suffix, and
 * pulling the readable part out of an error string shaped like prefix:message.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace Egg.Forms.Shared.Extensions
{
    public static class StringExtensions
    {
        public static string ToSpaceDelimitedString(this string camelCaseString)
        {
            // \B leaves the first letter alone: "OrderNotFound" becomes "Order Not Found", and
            // "ABC" becomes "A B C".
            return Regex.Replace(camelCaseString, @"(\B[A-Z])", " $1");
        }

        /// <summary>
        /// Used to remove item from end of string
        /// </summary>
        public static string TrimEnd(this string input, string suffixToRemove)
        {
            // Removes a single occurrence: "file.txt.txt" with ".txt" gives "file.txt"; a null
            // input or null suffix returns the input unchanged.
            if (input != null && suffixToRemove != null && input.EndsWith(suffixToRemove))
            {
                return input.Substring(0, input.Length - suffixToRemove.Length);
            }

            return input;
        }

        public static string ExtractErrorMessage(this string errorString)
        {
            //If there is an embedded error message, just show that
            var errorStringParts = errorString.Split(':');
            // Only the second colon-separated part is used: "Error:ItemNotFound:x" gives "Item Not
            // Found"; with no colon there is no second part, so the whole string comes back.
            var embeddedError = errorStringParts?.Skip(1)?.Take(1)?.SingleOrDefault();
            if (embeddedError != null)
                return embeddedError.ToSpaceDelimitedString();

            return errorString;
        }
    }
}
