/*
 * Byte-backed incentive states, numbered with gaps from Pending at 5 up to Excluded at 55.
 */
namespace Egg.Shared.Domain.Incentive
{
    public enum IncentiveStatus : byte
    {
        Pending = 5,
        InEligible = 10,
        InEligibleAsCustomerDeleted = 15,
        Eligible = 20,
        Awarded = 30,
        NoIncentiveGiven = 40,
        Reversed = 50,
        Excluded = 55
    }
}
