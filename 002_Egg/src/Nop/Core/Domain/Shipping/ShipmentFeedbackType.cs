/*
 * Byte-backed codes for shipment feedback, with one satisfied code, other outcomes numbered 2
 * through 8, and product problems numbered from 50.
 */
namespace Nop.Core.Domain.Shipping
{
    public enum ShipmentFeedbackType : byte
    {
        Satisfied = 1,
        LateDelivery = 2,
        NotDelivered = 3,
        InappropriateDmBehavior = 4,
        OtherComplaints = 5,
        TechIssue = 6,
        BillAdjustment = 7,
        BadPackaging = 8,
        /// <summary>
        /// Product problems start at 50, which leaves 9 to 49 unused.
        /// </summary>
        WrongProduct = 50,
        MissingProduct = 51,
        DamagedProduct = 52,
        ExpiredProduct = 53
    }
}
