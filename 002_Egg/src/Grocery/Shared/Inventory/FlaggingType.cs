/*
 * Byte-backed flagging reasons numbered 1 to 3; zero has no name.
 */
namespace Egg.Grocery.Shared.Inventory
{
    public enum FlaggingType : byte
    {
        Missing = 0b0001,
        Damaged = 0b0010,
        Expired = 0b0011,
    }
}
