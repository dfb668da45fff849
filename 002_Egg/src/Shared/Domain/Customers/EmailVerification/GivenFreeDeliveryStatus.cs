namespace Egg.Shared.Domain.Customers.EmailVerification
{
    /// <summary>
    /// Zero is NotApplicable, so an unset status grants no coupon; Awarded and Used must be set
    /// explicitly.
    /// </summary>
    public enum GivenFreeDeliveryStatus : byte
    {
        // This enum is used to track whether free delivery coupon will be given or not and given coupon is used or not.
        NotApplicable = 0, // Free Delivery for this customer is not applicable due to some reasons. (i.e- pass existing email, old user without pass, user with manual domain)
        Awarded = 1, // Indicate that a free delivery coupon was offered and was awarded to the customer's notification endpoint. Can available only once
        Used = 2 // Indicate awarded coupon was used throw order placement process and it will prevent following orders from using the coupon for the second time.
    }
}
