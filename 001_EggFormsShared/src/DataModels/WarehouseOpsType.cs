/*
 * Enumerates the warehouse operation kinds, from picking and shelving through sorting, dispatch,
 * returns, recycling and recall handling. No member has an explicit value, so each gets its
 * declaration position starting at 0, and inserting or reordering members changes the numbers of
 * the members after it.
 */
namespace Egg.Forms.Shared.DataModels
{
    public enum WarehouseOpsType
    {
        Console,
        OrderPicking,
        CartonPicking,
        ExportPicking,
        IntraDispatchPicking,
        IntraDispatchMerging,
        ImportShelving,
        MergePurchase,
        Sorting,
        FrozenPerishableShelving,
        FrozenPerishableShelfTransfer,
        ProductShelving,
        CartonShelving,
        ExportSorting,
        ExportDispatch,
        UnpackedLeftovers,
        ReturnReshelving,
        MarketPurchase,
        MarketPurchaseResidue,
        ReviewFlaggedShelves,
        ManageRecycleTransit,
        ManageRecycleZone,
        Returns,
        Rebalancing,
        ManageRecallTransit,
        UnshelvedThings,
        ImportOverflowZone,
        OpsFor15MinDeliveries,
        ReceiveVendorReplacement,
        CleanUpBasket,
        ResidueForReturns
    }
}
