/*
 * Byte-backed fine categories for delivery drivers, numbered 1 to 6 in binary literals; zero has
 * no member.
 */
namespace Egg.Shared.Backend.Domain.Fine
{
    public enum FineType : byte
    {
        MissingItemPartTimeDriver = 0b0001,
        MissingItemFullTimeDriver = 0b0010,
        CustomerReportedMissingItemFullTimeDriver = 0b0011,
        ItemDeliveryRejectionFullTimeDriver = 0b0100,
        InvalidItemUndeliverFullTimeDriver = 0b0101,
        OverpaymentFullTimeDriver = 0b0110,
    }
}
