/*
 * These tests call the serialization library's public API directly. One checks a record that
 * derives from JsonSerializableDto, whose BCL-value DTOs must be written as plain JSON values and
 * read back to an equal record. The other checks that a nested DynamicListDto survives a protobuf
 * byte round trip unchanged.
 */
using System;
using Egg.Grocery.Shared.Serialization;
using Egg.Wire.Bcl;
using Google.Protobuf;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// 002's own public calls: JSON through the BCL converters, and the protobuf wire form.
    /// </summary>
    public class WireTests
    {
        /// <summary>
        /// A record's equality compares each member with its own Equals, which the JSON round trip
        /// assertion relies on.
        /// </summary>
        private record PriceChange(DateTimeOffsetDto At, DecimalDto Price, ByteString Signature, TimeSpanDto ValidFor, GuidDto Id)
            : JsonSerializableDto;

        [Fact]
        public void JsonSerializableDto_WritesBclValuesAsPlainJsonAndReadsThemBack()
        {
            var change = new PriceChange(
                new DateTimeOffsetDto { Ticks = new DateTime(2024, 5, 1, 10, 30, 0).Ticks, OffsetMinutes = 360 },
                new DecimalDto { Units = -12, Nanos = -500_000_000 },
                ByteString.CopyFromUtf8("egg"),
                new TimeSpanDto { Ticks = TimeSpan.FromMinutes(90).Ticks },
                new GuidDto { Value = ByteString.CopyFrom(Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e").ToByteArray()) });

            var json = change.ToJson();

            // Bytes become a base64 string and the GUID its hyphenated text, each as a plain JSON
            // value.
            Assert.Equal("{\"At\":\"2024-05-01T10:30:00.0000000+06:00\",\"Price\":-12.5,\"Signature\":\"ZWdn\"," +
                         "\"ValidFor\":\"01:30:00\",\"Id\":\"0f8fad5b-d9cb-469f-a165-70867728950e\"}", json);
            Assert.Equal(change, json.FromJson<PriceChange>());
            // ToString gives the same JSON as ToJson.
            Assert.Equal(json, change.ToString());
        }

        [Fact]
        public void DynamicListDto_RoundTripsThroughProtobufBytes()
        {
            var list = new DynamicListDto();
            list.Values.Add(new DynamicValueDto { StringValue = "rice" });
            // 3 units and 250,000,000 nanos stand for 3.25.
            list.Values.Add(new DynamicValueDto { DecimalValue = new DecimalDto { Units = 3, Nanos = 250_000_000 } });
            var nested = new DynamicListDto();
            nested.Values.Add(new DynamicValueDto { BoolValue = true });
            list.Values.Add(new DynamicValueDto { ListValue = nested });

            var parsed = DynamicListDto.Parser.ParseFrom(list.ToByteArray());

            // Protobuf messages compare by value, so the parsed list equals the original, nested
            // list included.
            Assert.Equal(list, parsed);
            Assert.True(parsed.Values[2].ListValue.Values[0].BoolValue);
        }
    }
}
