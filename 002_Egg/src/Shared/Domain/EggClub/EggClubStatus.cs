/*
 * Byte-backed club tiers, numbered in steps of ten from Stone to Gold.
 */
namespace Egg.Shared.Domain.EggClub
{
    public enum EggClubStatus : byte
    {
        Stone = 10,
        Bronze = 20,
        Silver = 30,
        Gold = 40
    }
}
