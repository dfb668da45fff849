/*
 * Newtonsoft.Json converters that map the protobuf-style wire types for dates with offsets,
 * decimals, byte strings, durations and GUIDs to and from plain JSON text or numbers. Each
 * converter pairs a WriteJson that builds the .NET value from the DTO's fields and formats it with
 * the invariant culture, and a ReadJson that parses that same form back and returns null for a
 * JSON null token. They share no state, and each one handles only the type it is declared for.
 */
using System;
using System.Globalization;
using Egg.Wire.Bcl;
using Google.Protobuf;
using Newtonsoft.Json;

namespace Egg.Wire.Json
{
    /// <summary>
    /// Writes a DateTimeOffsetDto as ISO 8601 text with its offset, e.g. "2024-05-01T10:30:00+06:00".
    /// </summary>
    public class DateTimeOffsetDtoJsonConverter : JsonConverter<DateTimeOffsetDto>
    {
        /// <summary>
        /// Ticks hold the clock time at the stored offset, not UTC time. The "o" format writes
        /// seven fractional digits, so 10:30 with OffsetMinutes 360 comes out as
        /// "...T10:30:00.0000000+06:00".
        /// </summary>
        public override void WriteJson(JsonWriter writer, DateTimeOffsetDto value, JsonSerializer serializer)
        {
            var offset = TimeSpan.FromMinutes(value.OffsetMinutes);
            writer.WriteValue(new DateTimeOffset(value.Ticks, offset).ToString("o", CultureInfo.InvariantCulture));
        }

        public override DateTimeOffsetDto ReadJson(JsonReader reader, Type objectType, DateTimeOffsetDto existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // The reader may have parsed the text already, as a DateTimeOffset or a DateTime.
            var dateTimeOffset = reader.Value switch
            {
                DateTimeOffset d => d,
                DateTime d => new DateTimeOffset(d),
                _ => DateTimeOffset.Parse((string) reader.Value, CultureInfo.InvariantCulture)
            };
            // Ticks are taken from the clock time, as WriteJson expects, and the offset is kept in
            // whole minutes, so +06:00 gives 360. A DateTime read by the reader gets offset zero
            // when it is UTC and the device's local offset otherwise.
            return new DateTimeOffsetDto
            {
                Ticks = dateTimeOffset.Ticks,
                OffsetMinutes = (int) dateTimeOffset.Offset.TotalMinutes
            };
        }
    }

    /// <summary>
    /// Writes a DecimalDto as a JSON number.
    /// </summary>
    public class DecimalDtoJsonConverter : JsonConverter<DecimalDto>
    {
        private const decimal NanosPerUnit = 1_000_000_000m;

        public override void WriteJson(JsonWriter writer, DecimalDto value, JsonSerializer serializer)
        {
            // The value is Units plus Nanos over 10^9, so Units 12 and Nanos 500000000 give 12.5.
            writer.WriteValue(value.Units + value.Nanos / NanosPerUnit);
        }

        public override DecimalDto ReadJson(JsonReader reader, Type objectType, DecimalDto existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var number = Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);
            // Truncate splits toward zero, so -1.25 gives Units -1 and Nanos -250000000 and both
            // parts keep one sign. The int cast drops any fractional digits past the ninth.
            var units = decimal.Truncate(number);
            return new DecimalDto
            {
                Units = (long) units,
                Nanos = (int) ((number - units) * NanosPerUnit)
            };
        }
    }

    /// <summary>
    /// Writes a ByteString as base64 text.
    /// </summary>
    public class ByteStringJsonConverter : JsonConverter<ByteString>
    {
        public override void WriteJson(JsonWriter writer, ByteString value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToBase64());
        }

        public override ByteString ReadJson(JsonReader reader, Type objectType, ByteString existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Expects base64 text, the form that WriteJson produces.
            return reader.TokenType == JsonToken.Null ? null : ByteString.FromBase64((string) reader.Value);
        }
    }

    /// <summary>
    /// Writes a TimeSpanDto as duration text in the constant format, e.g. "1.02:03:04.5000000".
    /// </summary>
    public class TimeSpanDtoJsonConverter : JsonConverter<TimeSpanDto>
    {
        public override void WriteJson(JsonWriter writer, TimeSpanDto value, JsonSerializer serializer)
        {
            // The "c" format is [-][d.]hh:mm:ss[.fffffff], which ParseExact in ReadJson reads back
            // exactly; 90 minutes writes "01:30:00".
            writer.WriteValue(TimeSpan.FromTicks(value.Ticks).ToString("c", CultureInfo.InvariantCulture));
        }

        public override TimeSpanDto ReadJson(JsonReader reader, Type objectType, TimeSpanDto existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            return new TimeSpanDto { Ticks = TimeSpan.ParseExact((string) reader.Value, "c", CultureInfo.InvariantCulture).Ticks };
        }
    }

    /// <summary>
    /// Writes a GuidDto as GUID text, e.g. "0f8fad5b-d9cb-469f-a165-70867728950e".
    /// </summary>
    public class GuidDtoJsonConverter : JsonConverter<GuidDto>
    {
        public override void WriteJson(JsonWriter writer, GuidDto value, JsonSerializer serializer)
        {
            // Guid's byte constructor and ToByteArray use the same byte order, so the 16 stored
            // bytes round-trip. The constructor throws for a Value of any other length.
            writer.WriteValue(new Guid(value.Value.ToByteArray()).ToString());
        }

        public override GuidDto ReadJson(JsonReader reader, Type objectType, GuidDto existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // Guid.Parse also accepts the other standard GUID forms, such as braced text.
            return new GuidDto { Value = ByteString.CopyFrom(Guid.Parse((string) reader.Value).ToByteArray()) };
        }
    }
}
