/*
 * Daily deal time states valued 10, 20 and 30; zero has no name.
 */
namespace Egg.Shared.Domain.DailyDeals
{

    public enum DailyDealStatus : byte
    {
        Upcoming = 0b0000_1010,
        Current = 0b0001_0100,
        Previous = 0b0001_1110
    }
}
