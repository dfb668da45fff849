/*
 * Credit grant states valued 10, 20 and 30; zero is unnamed.
 */
namespace Egg.Shared.Domain.Discounts
{
    public enum CreditGivenStatus : byte
    {
        Scheduled = 0b0000_1010,
        Given = 0b0001_0100,
        Cancelled = 0b0001_1110
    }
}
