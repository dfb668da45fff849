/*
 * One-way binding converters that turn a value into a flag or into display text: null and blank
 * checks, a fallback label, progress and location labels, initials and spaced enum names.
 * Unexpected input gives false, empty text or the fallback rather than an error, and ConvertBack
 * throws NotSupportedException in every one of them.
 */
using System;
using System.Globalization;
using System.Linq;
using Egg.Forms.Shared.Extensions;
using Egg.Wire.Domain.Fulfillment;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.Converters
{
    /// <summary>
    /// True only for null; an empty string counts as a value and gives false.
    /// </summary>
    public class IsNull : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    public class IsNotEmptyString : IValueConverter
    {
        /// <summary>
        /// Any non-string value gives false, and so does text made only of white space.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !string.IsNullOrWhiteSpace(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// The text, or "Not Assigned" when there is none.
    /// </summary>
    public class GetStringWithNullHandler : IValueConverter
    {
        /// <summary>
        /// Returns the bound object itself when it is non-blank text. A non-string value becomes
        /// null under the as-cast, so it also shows "Not Assigned".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value as string) ? "Not Assigned" : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// A 15-minute shipment's progress, e.g. "Picked 2 of 5".
    /// </summary>
    public class Stringify15MinShipmentOpsSummary : IValueConverter
    {
        /// <summary>
        /// Reads both counts straight from the summary, so an empty shipment shows "Picked 0 of 0";
        /// any other value gives empty text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is ShipmentOpsSummaryDto summary ? $"Picked {summary.PickedCount} of {summary.TotalCount}" : "";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// The first letter of each word: "Rack Freezer" gives "RF".
    /// </summary>
    public class FirstLettersOfWords : IValueConverter
    {
        /// <summary>
        /// Only spaces split words, and empty entries are dropped, so "  Rack  Freezer" still gives
        /// "RF". Null or non-string input gives an empty string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.Concat(((value as string) ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(w => w[0]));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// An enum member's name in words: Perishable stays, NonPerishable gives "Non Perishable".
    /// </summary>
    public class EnumToSpacedString : IValueConverter
    {
        /// <summary>
        /// Null stays null rather than becoming empty text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value?.ToString().ToSpaceDelimitedString();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// A cross-docked entity as its type and id, e.g. "Vendor Order #12".
    /// </summary>
    public class CrossDockEntityIdLabel : IValueConverter
    {
        /// <summary>
        /// The property pattern matches only an item whose CrossDockEntity is set, and the entity
        /// type's name is spaced as in EnumToSpacedString.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is CrossDockedItemDto { CrossDockEntity: { } entity }
                ? $"{entity.EntityType.ToString().ToSpaceDelimitedString()} #{entity.EntityId}"
                : "";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// Where a product task's things are: its location with room and floor.
    /// </summary>
    public class ProductTaskToContextualLocationConverter : IValueConverter
    {
        /// <summary>
        /// Uses the shared Format, so a blank room or floor is left out here just as in the
        /// multi-value converter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is ProductTaskDto task
                ? FormatShelfLocation.Format(task.ContextualLocation, task.Room, task.Floor)
                : "";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
