/*
 * Byte-backed complaint categories numbered consecutively from 1 to 61, covering items, delivery,
 * payment, account and order queries. Zero has no member, so an unset ComplaintType matches none
 * of them.
 */
namespace Egg.Shared.Domain.Complaints
{
    /// <summary>
    /// Every value is written out rather than implied, so inserting a member between two others
    /// does not renumber the rest. The next unused number is 62.
    /// </summary>
    public enum ComplaintType : byte
    {
        ItemMissing = 1,
        ItemDamaged = 2,
        ItemExpired = 3,
        ItemReturn = 4,
        MrpIssue = 5,
        OutOfStock = 6,
        BadQuality = 7,
        WrongItem = 8,
        UnprofessionalDeliveryAgent = 9,
        BadPackaging = 10,
        LateDelivery = 11,
        PaidExtraMoney = 12,
        /// <summary>
        /// CancelRequest (13) and CancelShipment (53) are different values.
        /// </summary>
        CancelRequest = 13,
        OrderVerification = 14,
        ProductQuery = 15,
        ProductRequest = 16,
        BkashPayment = 17,
        BraintreePayment = 18,
        RefundRequest = 19,
        DiscountQuery = 20,
        PromotionalComplaint = 21,
        Miscellaneous = 22,
        GiftQuery = 23,
        LoginQuery = 24,
        UnsubscriptionRequest = 25,
        JobQuery = 26,
        VendorEnlistment = 27,
        Prank = 28,
        Undefined = 29,
        BagQuery = 30,
        CouponQuery = 31,
        EggClubQuery = 32,
        ValdevikQuery = 33,
        ThankYou = 34,
        AddressQuery = 35,
        DeliveryInstruction = 36,
        EmployeeFeedback = 37,
        PlaceOrder = 38,
        CourierDelivery = 39,
        PaymentQuery = 40,
        EditOrder = 41,
        MarkedDeliveredBeforeDelivery = 42,
        Reschedule = 43,
        WeightIssue = 44,
        ShortDatedProduct = 45,
        CorporateQuery = 46,
        DorbevanQuery = 47,
        ContactInfoChange = 48,
        OrderInformation = 49,
        Exchange = 50,
        PaymentAdjustment = 51,
        /// <summary>
        /// ItemMissing (1) and ItemNotDelivered (52) are separate categories, as are BadQuality (7)
        /// and ProductBadQuality (61).
        /// </summary>
        ItemNotDelivered = 52,
        CancelShipment = 53,
        MangoComplaint = 54,
        HandlingFee = 55,
        DeliveryCharge = 56,
        RiceComplaint = 57,
        MissingReturn = 58,
        ItemRejectionInvestigation = 59,
        PricingGrievance = 60,
        ProductBadQuality = 61
    }
}
