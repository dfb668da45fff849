/*
 * Byte-backed audit kinds numbered 1 to 3; zero has no name.
 */
namespace Egg.Grocery.Shared.Inventory
{
    public enum AuditType : byte
    {
        Flagged = 0b0001,
        Triggered = 0b0010,
        Scheduled = 0b0011,
    }
}
