/*
 * Names the kinds of market purchase operations the app distinguishes.
 */
namespace Egg.Forms.Shared.DataModels
{
    public enum MarketPurchaseOpsType
    {
        NeedToPurchase,
        Purchased,
        InPurchaseShelf,
        PurchasedResidue,
        InPurchaseZoneUnassigned
    }
}
