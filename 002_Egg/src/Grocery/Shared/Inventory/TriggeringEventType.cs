namespace Egg.Grocery.Shared.Inventory
{
    /// <summary>
    /// Sequential codes 1 to 5, not flags; a zero value names no trigger.
    /// </summary>
    public enum TriggeringEventType : byte
    {
        // Trigger due to overexpected decline in physical quantity in shelf
        QuantityDecline = 0b0001,

        // Trigger due to low physical quantity in shelf
        LowQuantity = 0b0010,

        // Trigger due to locating a loose unit of different shelf things items
        LooseProductFound = 0b0011,
        Manual = 0b0100,
        DeliveryRelated = 0b0101
    }
}
