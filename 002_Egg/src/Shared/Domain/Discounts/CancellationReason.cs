/*
 * Discount cancellation reasons; starting at 1, later members auto-increment up to 6.
 */
namespace Egg.Shared.Domain.Discounts
{
    public enum CancellationReason : byte
    {
        DiscountDoesNotExist = 1,
        IsNotCreditDiscount,
        OrderTotalBelowTheshold,
        PaymentTypeMismatched,
        ZeroDiscount,
        EntityNotInValidState
    }
}
