/*
 * A base record and extension methods that turn DTOs to and from JSON through one shared, compact
 * Newtonsoft.Json settings object.
 */
using System.Collections.Generic;
using Egg.Wire.Json;
using Newtonsoft.Json;

namespace Egg.Grocery.Shared.Serialization
{
    public abstract record JsonSerializableDto
    {
        /// <summary>
        /// Logging a DTO prints compact JSON from the shared settings, not the record's default
        /// member list. Sealed, so a derived record keeps it instead of generating its own.
        /// </summary>
        public sealed override string ToString()
        {
            return this.ToJson();
        }
    }

    public static class JsonSerializableDtoExtensions
    {
        /// <summary>
        /// ToJson and FromJson both use this object, so both directions get the same converters.
        /// When writing, nulls and default values are left out, so a DTO with Count = 0 is written
        /// without Count. When reading untyped values, floating numbers become decimal and date
        /// strings become DateTimeOffset.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore,
            Formatting = Formatting.None,
            Converters = new List<JsonConverter>
            {
                new DateTimeOffsetDtoJsonConverter(),
                new DecimalDtoJsonConverter(),
                new ByteStringJsonConverter(),
                new TimeSpanDtoJsonConverter(),
                new GuidDtoJsonConverter()
            },
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateParseHandling = DateParseHandling.DateTimeOffset,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            FloatParseHandling = FloatParseHandling.Decimal
        };

        /// <summary>
        /// SerializeObject writes the runtime type, so a derived record's own properties are
        /// included.
        /// </summary>
        public static string ToJson(this JsonSerializableDto dto)
        {
            return JsonConvert.SerializeObject(dto, _jsonSerializerSettings);
        }

        public static T FromJson<T>(this string json) where T : JsonSerializableDto
        {
            return JsonConvert.DeserializeObject<T>(json, _jsonSerializerSettings);
        }

    }
}
