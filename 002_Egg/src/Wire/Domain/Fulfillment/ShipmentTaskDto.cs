using System;
using System.Collections.Generic;

namespace Egg.Wire.Domain.Fulfillment
{
    /// <summary>
    /// A shipment waiting for an operation (picking, cleanup, merge, return): who has it, when it
    /// is due, and where its things are.
    /// </summary>
    public class ShipmentTaskDto
    {
        public string ShipmentTag { get; set; }
        public string ShipmentPrefix { get; set; }
        public string ShipmentPostfix { get; set; }
        public int ShipmentId { get; set; }
        public int? ShipmentGroup { get; set; }
        public ShipmentAddressDto Address { get; set; }
        public DeliverySlotDto DeliverySlot { get; set; }
        public bool IsCorporateOrder { get; set; }
        public string AssignedToEmployeeName { get; set; }

        /// <summary>Number of the shipment's things by location type, e.g. "Rack": 3.</summary>
        public Dictionary<string, int> LocationCounts { get; set; } = new Dictionary<string, int>();

        /// <summary>The store areas its things are in: "Rack", "Freezer", "Perishable", "Ambient".</summary>
        public List<string> ShipmentThingAreas { get; set; } = new List<string>();

        public ShipmentOpsSummaryDto ShipmentOpsSummary { get; set; }
        public bool IsPrepared { get; set; }
        public bool Is15MinDelivery { get; set; }
    }

    public class ShipmentAddressDto
    {
        public string Area { get; set; }
    }

    public class DeliverySlotDto
    {
        public DateTimeOffset StartTime { get; set; }
        public DateTimeOffset EndTime { get; set; }
    }

    /// <summary>
    /// How far a 15-minute shipment has got: things picked of all its things.
    /// </summary>
    public class ShipmentOpsSummaryDto
    {
        public int PickedCount { get; set; }
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// The colour a shipment group is shown in. Groups are numbered from 1; no group (null or 0)
    /// has no colour.
    /// </summary>
    public class ShipmentGroupColor
    {
        private static readonly (string Colour, string Name)[] Colours =
        {
            ("#F44336", "Red"), ("#2196F3", "Blue"), ("#4CAF50", "Green"), ("#FFEB3B", "Yellow"),
            ("#9C27B0", "Purple"), ("#FF9800", "Orange"), ("#795548", "Brown"), ("#E91E63", "Pink")
        };

        private ShipmentGroupColor(string backgroundColor, string shortName)
        {
            BackgroundColor = backgroundColor;
            ShortName = shortName;
        }

        public string BackgroundColor { get; }
        public string ShortName { get; }

        public static explicit operator ShipmentGroupColor(byte? group)
        {
            if (group == null || group == 0)
                return null;
            var (colour, name) = Colours[(group.Value - 1) % Colours.Length];
            return new ShipmentGroupColor(colour, name);
        }
    }
}
