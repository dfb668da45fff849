/*
 * Joins a shelf's location, room and floor into one line for a multi-value binding. The same
 * formatting is also exposed statically so that single-value converters can use it.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.Converters
{
    /// <summary>
    /// A shelf location from (location, room, floor): "A-12, Room 2, Floor 1", leaving out the
    /// parts that are blank.
    /// </summary>
    public class FormatShelfLocation : IMultiValueConverter
    {
        /// <summary>
        /// A missing or non-string value counts as blank, so a binding with fewer than three values
        /// still formats.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
            Format(values.ElementAtOrDefault(0) as string, values.ElementAtOrDefault(1) as string, values.ElementAtOrDefault(2) as string);

        /// <summary>
        /// A blank location is dropped like the other parts: ("", "2", "") gives "Room 2", and
        /// three blank parts give an empty string.
        /// </summary>
        public static string Format(string location, string room, string floor) =>
            string.Join(", ", new[]
            {
                location,
                string.IsNullOrWhiteSpace(room) ? null : $"Room {room}",
                string.IsNullOrWhiteSpace(floor) ? null : $"Floor {floor}"
            }.Where(part => !string.IsNullOrWhiteSpace(part)));

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
