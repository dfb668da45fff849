// Part of the backend stand-in (see Program.cs): which actions a thing in a state takes, and what
// each does to it. One table, read by every endpoint that offers or performs an action.
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;

namespace EggBackend;

public static class Rules
{
    private const ThingState Picking = ThingState.HeldInShelfForLocal | ThingState.HeldInImportOverflowZone | ThingState.InIntraDispatchReceiveZone |
                                      ThingState.HeldInShelfForIntraDispatch;

    /// <summary>
    /// The actions offered on a thing: those of its state, and for a shipment's thing, picking.
    /// </summary>
    public static List<ThingAction> ActionsFor(Thing thing) => thing.State == ThingState.CrossDockedInTransit
        ? new()
        {
            thing.CrossDockEntityType switch
            {
                CrossDockEntityType.Rebalance => ThingAction.ReceivedCrossDockedRebalanceItemsByStaff,
                CrossDockEntityType.ReturnItems => ThingAction.ReceivedCrossDockedReturnItemsByStaff,
                _ => ThingAction.CrossDockReceivedNonPerishablesByStaff
            }
        }
        : ActionsFor(thing.State, thing.ShipmentId != null);

    public static List<ThingAction> ActionsFor(ThingState state, bool ofShipment) => state switch
    {
        _ when ofShipment && state.HasAnyOverlap(Picking) => new()
        {
            ThingAction.PickedByStaff, ThingAction.ReportedMissingByStaff, ThingAction.ReportedDamagedByStaff, ThingAction.SentToDispatcher
        },
        ThingState.BanishedFromBasket => new() { ThingAction.ShelvedByStaff, ThingAction.ReportedDamagedByStaff },
        _ when ofShipment && state.HasAnyOverlap(Purchased) => new() { ThingAction.PurchaseMergedByStaff },
        _ when state.HasAnyOverlap(ExportPicking) => new() { ThingAction.PickedForExportByStaff },
        ThingState.ExcessAvailableInShelf => new() { ThingAction.MovedFromShelfToShelfByStaff },
        ThingState.CrossDockedForDispatch => new() { ThingAction.SentToCrossDockRecipientWarehouseByStaff },
        ThingState.InIntraReturnZone => new()
        {
            ThingAction.SendIntraReturnItemsToReshelvingZoneByStaff, ThingAction.SentToReturnZoneByStaff, ThingAction.SentToDispatchWarehouseByStaff
        },
        ThingState.NeedToPurchase => new() { ThingAction.PurchasedFromMarketByStaff, ThingAction.MarketPurchaseFailedByStaff },
        ThingState.InImportBasket => new() { ThingAction.ShelvedByStaff, ThingAction.MovedToImportOverflowZoneByStaff },
        _ when state.HasAnyOverlap(Shelvable) => new() { ThingAction.ShelvedByStaff, ThingAction.ReportedDamagedByStaff },
        _ when state.HasAnyOverlap(FrozenTransfer) => new() { ThingAction.TransferredStockByStaff },
        ThingState.FlaggedInShelf => new() { ThingAction.UnflaggedByStaff, ThingAction.ConfirmedMissingByStaff, ThingAction.ConfirmedDamagedByStaff },
        ThingState.InVendorReplacementZone => new() { ThingAction.ReceivedVendorReplacementByStaff },
        ThingState.InRecallTransit => new() { ThingAction.ReceivedRecallByStaff },
        ThingState.InRecycleTransit => new() { ThingAction.ReceivedForRecyclingByStaff },
        ThingState.InRecycleZone => new() { ThingAction.Recycled, ThingAction.SentBackToVendor },
        _ => new()
    };

    /// <summary>States of things an export warehouse picks for an import warehouse.</summary>
    private const ThingState ExportPicking = ThingState.HeldInShelfForExport | ThingState.ReservedInShelfForExport |
                                             ThingState.HeldInPurchaseShelfForExport;

    /// <summary>States of things bought at the market, on a purchase shelf.</summary>
    public const ThingState Purchased = ThingState.HeldInPurchaseShelfForLocal | ThingState.HeldInPurchaseShelfForIntraDispatch |
                                        ThingState.HeldInPurchaseShelfForExport;

    /// <summary>States whose things wait to be put on a shelf.</summary>
    public const ThingState Shelvable = ThingState.InTransferZoneReadyForShelving | ThingState.InUnpackedZoneWithShelfAssignment |
                                        ThingState.InUnpackedZoneWithNoShelfAssigned | ThingState.InImportBasketShelvingFailed |
                                        ThingState.HeldInImportOverflowZone | ThingState.InReturnReshelvingZone |
                                        ThingState.AvailableInPurchaseShelf | ThingState.InReturnZonePreviouslyAssigned |
                                        ThingState.InReturnZoneReturnedFromCdvn | ThingState.InReturnZoneNeverAssigned;

    private const ThingState FrozenTransfer = ThingState.InFrozenConsolidationZone | ThingState.InFrozenTransitToShelf;

    /// <summary>
    /// Performs an action on a thing; the args are the action's arguments as the app sent them
    /// (a shelf's name for ShelvedByStaff).
    /// </summary>
    public static void Apply(Store store, ThingAction action, Thing thing, string[] args)
    {
        switch (action)
        {
            case ThingAction.PickedByStaff:
            case ThingAction.SentToDispatcher:
                thing.State = ThingState.InBasket;
                break;
            case ThingAction.ShelvedByStaff:
                thing.State = ThingState.HeldInShelf;
                thing.ShipmentId = null;
                PutOnShelf(store, thing, args.FirstOrDefault());
                break;
            case ThingAction.MovedToImportOverflowZoneByStaff:
                thing.State = ThingState.HeldInImportOverflowZone;
                thing.Location = "Import Overflow Zone";
                break;
            case ThingAction.TransferredStockByStaff:
                thing.State = thing.State == ThingState.InFrozenConsolidationZone ? ThingState.InFrozenTransitToShelf : ThingState.HeldInShelf;
                PutOnShelf(store, thing, args.FirstOrDefault());
                break;
            case ThingAction.PurchasedFromMarketByStaff:
                thing.State = thing.ShipmentId != null ? ThingState.HeldInPurchaseShelfForLocal : ThingState.AvailableInPurchaseShelf;
                (thing.Location, thing.Room, thing.Floor, thing.ShelfZone) = (store.MarketPurchaseShelves
                    .SingleOrDefault(s => s.MarketPurchaseShelfId.ToString() == args.FirstOrDefault())?.Name ?? "Purchase Zone", "", "", "");
                break;
            case ThingAction.MovedFromShelfToShelfByStaff:
                var from = thing.Location;
                thing.State = ThingState.HeldInShelf;
                PutOnShelf(store, thing, store.Shelves.FirstOrDefault(s => s.WarehouseId == thing.WarehouseId && s.Name != from &&
                    s.StoreLocationType == store.Product(thing.ProductVariantId).StoreLocationType)?.Name);
                break;
            case ThingAction.SentToCrossDockRecipientWarehouseByStaff:
                (thing.State, thing.SourceWarehouseId, thing.WarehouseId, thing.Location) =
                    (ThingState.CrossDockedInTransit, thing.WarehouseId, thing.DestinationWarehouseId ?? thing.WarehouseId, "Cross Dock Transit");
                break;
            case ThingAction.ReceivedCrossDockedRebalanceItemsByStaff:
            case ThingAction.ReceivedCrossDockedReturnItemsByStaff:
            case ThingAction.CrossDockReceivedNonPerishablesByStaff:
                (thing.State, thing.Location) = (ThingState.HeldInShelf, "Cross Dock Receive Zone");
                break;
            case ThingAction.SentToDispatchWarehouseByStaff:
                thing.WarehouseId = store.Shipments.SingleOrDefault(s => s.ShipmentId == thing.ShipmentId)?.WarehouseId ?? thing.WarehouseId;
                (thing.State, thing.Location, thing.ShipmentId) = (ThingState.HeldInShelf, "Intra Return Receive", null);
                break;
            case ThingAction.SendIntraReturnItemsToReshelvingZoneByStaff:
                (thing.State, thing.Location, thing.ShipmentId) = (ThingState.InReturnReshelvingZone, "Returns Reshelving Zone", null);
                break;
            case ThingAction.SentToReturnZoneByStaff:
                (thing.State, thing.Location, thing.ShipmentId) = (ThingState.InReturnZoneNeverAssigned, "Return Zone", null);
                break;
            case ThingAction.PickedForExportByStaff:
                (thing.State, thing.Location, thing.Room, thing.Floor) = (ThingState.InDispatchZoneForExport, "Export Dispatch Zone", "", "");
                break;
            case ThingAction.PurchaseMergedByStaff:
                thing.State = ThingState.InBasket;
                break;
            case ThingAction.UnflaggedByStaff:
                thing.State = ThingState.HeldInShelf;
                break;
            case ThingAction.ReceivedVendorReplacementByStaff:
                thing.State = ThingState.HeldInShelf;
                PutOnShelf(store, thing, null);
                break;
            case ThingAction.ReceivedRecallByStaff:
            case ThingAction.ReceivedForRecyclingByStaff:
                thing.WarehouseId = thing.DestinationWarehouseId ?? thing.WarehouseId;
                (thing.State, thing.Location, thing.Room, thing.Floor) = action == ThingAction.ReceivedRecallByStaff
                    ? (ThingState.HeldInShelf, "Recall Zone", "", "")
                    : (ThingState.InRecycleZone, "Recycle Zone", "", "");
                break;
            case ThingAction.ReportedMissingByStaff:
            case ThingAction.ReportedDamagedByStaff:
            case ThingAction.ReportedExpiredByStaff:
            case ThingAction.ConfirmedMissingByStaff:
            case ThingAction.ConfirmedDamagedByStaff:
            case ThingAction.Recycled:
            case ThingAction.MarketPurchaseFailedByStaff:
            case ThingAction.SentBackToVendor:
                thing.Removed = true;
                break;
        }
        thing.LockedByUserId = null;
        thing.Version++;
    }

    /// <summary>
    /// Puts a thing on the named shelf, or, with none named, keeps its own shelf or takes the
    /// first shelf of its kind.
    /// </summary>
    private static void PutOnShelf(Store store, Thing thing, string shelfName)
    {
        var product = store.Product(thing.ProductVariantId);
        var shelf = store.Shelves.FirstOrDefault(s => s.WarehouseId == thing.WarehouseId && s.Name == (shelfName ?? thing.Location))
                    ?? store.Shelves.FirstOrDefault(s => s.WarehouseId == thing.WarehouseId && s.StoreLocationType == product.StoreLocationType);
        if (shelf == null)
            return;
        (thing.Location, thing.Room, thing.Floor, thing.ShelfZone) = (shelf.Name, shelf.Room, shelf.Floor, shelf.Zone);
    }

    /// <summary>
    /// The shelves the things may go to, as "name|room|floor|zone|count|free places|thing ids...":
    /// the things are shared out over the product's shelves by their free places, and what no
    /// shelf takes is left out (the rest).
    /// </summary>
    public static (List<string> options, List<Thing> rest) ShelfOptions(Store store, List<Thing> things)
    {
        var options = new List<string>();
        var rest = things.ToList();
        if (rest.Count == 0)
            return (options, rest);
        var (warehouseId, product) = (rest[0].WarehouseId, store.Product(rest[0].ProductVariantId));
        foreach (var shelf in store.Shelves.Where(s => s.WarehouseId == warehouseId && s.StoreLocationType == product.StoreLocationType).ToList())
        {
            var free = shelf.Capacity - store.Things.Count(t => !t.Removed && t.WarehouseId == shelf.WarehouseId && t.Location == shelf.Name &&
                                                                t.State == ThingState.HeldInShelf);
            var taken = rest.Take(Math.Max(0, free)).ToList();
            if (taken.Count == 0)
                continue;
            rest = rest.Skip(taken.Count).ToList();
            options.Add($"{shelf.Name}|{shelf.Room}|{shelf.Floor}|{shelf.Zone}|{taken.Count}|{free}|{string.Join("|", taken.Select(t => t.ThingId))}");
        }
        return (options, rest);
    }
}
