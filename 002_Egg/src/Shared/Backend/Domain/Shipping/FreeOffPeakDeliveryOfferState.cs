/*
 * Free off-peak delivery offer states, from NotEligible (0) to Expired (3).
 */
namespace Egg.Shared.Backend.Domain.Shipping
{
    public enum FreeOffPeakDeliveryOfferState : byte
    {
        NotEligible = 0b0000,
        Eligible = 0b0001,
        Availed = 0b0010,
        Expired = 0b0011
    }
}
