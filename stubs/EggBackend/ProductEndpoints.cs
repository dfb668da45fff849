// Part of the backend stand-in (see Program.cs): the farm endpoints of product work: lists of
// products with things in a state, locking a product's things, shelving, sorting and shelves.
using CynoRex.Core.Forms.DataModels;
using Egg.Forms.Shared.DataModels;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;

namespace EggBackend;

public static partial class Backend
{
    private static List<ProductTaskDto> ProductTasks(Store store, IEnumerable<Thing> things) =>
        things.GroupBy(t => (t.ProductVariantId, t.Location, t.State))
            .Select(g => new ProductTaskDto
            {
                ProductVariant = store.Product(g.Key.ProductVariantId),
                ThingState = g.Key.State,
                ContextualLocation = g.Key.Location,
                Room = g.First().Room,
                Floor = g.First().Floor,
                ShelfZone = g.First().ShelfZone,
                Quantity = g.Count(),
                AssignedToEmployeeName = store.Users.SingleOrDefault(u => u.Id == g.First().LockedByUserId)?.Name
            })
            .OrderBy(t => t.ProductVariant.Name)
            .ToList();

    private static void Unlock(Store store, int userId, int? productVariantId, ThingState? state)
    {
        // Things and cartons alike: those the user holds of the product, in the state if one is named.
        bool Held(int? lockedBy, int variant, ThingState itemState) =>
            lockedBy == userId && variant == productVariantId && (state == null || itemState.HasAnyOverlap(state.Value));
        foreach (var thing in store.Things.Where(t => Held(t.LockedByUserId, t.ProductVariantId, t.State)))
            thing.LockedByUserId = null;
        foreach (var carton in store.Cartons.Where(c => Held(c.LockedByUserId, c.ProductVariantId, c.State)))
            carton.LockedByUserId = null;
    }

    /// <summary>
    /// Locks the things for the user; things another employee holds are left out unless taken
    /// over.
    /// </summary>
    private static List<Thing> Lock(IEnumerable<Thing> things, int userId, bool overrideAssignment)
    {
        var locked = things.Where(t => overrideAssignment || t.LockedByUserId == null || t.LockedByUserId == userId).ToList();
        locked.ForEach(t => t.LockedByUserId = userId);
        return locked;
    }

    private static HomogeneousThingsDto Group(Store store, List<Thing> things, List<ThingAction> actions, List<string> shelfOptions) =>
        new()
        {
            Things = things.Select(t => new ThingDto { ThingId = t.ThingId, Version = t.Version }).ToList(),
            ProductVariant = store.Product(things[0].ProductVariantId),
            ThingState = things[0].State,
            Location = things[0].Location,
            Room = things[0].Room,
            Floor = things[0].Floor,
            AvailableActions = actions,
            ActionArgOptions = shelfOptions == null
                ? new Dictionary<ThingAction, IEnumerable<string>>()
                : new Dictionary<ThingAction, IEnumerable<string>> { [ThingAction.ShelvedByStaff] = shelfOptions },
            InfoDictionary = new Dictionary<string, string> { ["Location"] = things[0].Location, ["State"] = things[0].State.ToString() },
            NumberOfLooseThings = things.Count,
            MarketPurchaseMinPrice = things[0].State == ThingState.NeedToPurchase ? store.Product(things[0].ProductVariantId).ListPrice * 0.95m : null
        };

    /// <summary>The market purchase categories: what each lists and what it is called.</summary>
    private static readonly (MarketPurchaseOpsType Type, ThingState State, string Name)[] MarketPurchaseCategories =
    {
        (MarketPurchaseOpsType.NeedToPurchase, ThingState.NeedToPurchase, "Need To Purchase"),
        (MarketPurchaseOpsType.Purchased, Rules.Purchased, "Purchased"),
        (MarketPurchaseOpsType.PurchasedResidue, ThingState.AvailableInPurchaseShelf, "Purchased Residue")
    };

    private static void MapProducts(WebApplication app, Store store)
    {
        var ops = app.MapGroup("/api/WarehouseOps");

        ops.MapGet("/GetProductsWithThingsInState", (string stateStr, int warehouseId) =>
            ProductTasks(store, store.ThingsIn(warehouseId, ParseState(stateStr) ?? 0)));

        ops.MapPost("/UnlockSelectedProduct", (int productVariantId, string stateStr, HttpContext context) =>
        {
            Unlock(store, User(store, context).Id, productVariantId, ParseState(stateStr));
            return Results.Ok(new { });
        });

        ops.MapPost("/LockAndGetThingsInStateForProductAtWarehouse", (string stateStr, int warehouseId, int productVariantId,
            bool overrideAssignment, string contextualLocation, int? lockedProductVariantId, string lockedStateStr, HttpContext context) =>
        {
            var user = User(store, context);
            Unlock(store, user.Id, lockedProductVariantId, ParseState(lockedStateStr));
            var things = Lock(store.ThingsIn(warehouseId, ParseState(stateStr) ?? 0)
                .Where(t => t.ProductVariantId == productVariantId)
                .Where(t => string.IsNullOrEmpty(contextualLocation) || t.Location == contextualLocation), user.Id, overrideAssignment);
            // Nothing left to lock answers null: the page that asked closes.
            if (things.Count == 0)
                return Results.Json<HomogeneousThingsDto>(null);
            var actions = Rules.ActionsFor(things[0]);
            return Results.Ok(Group(store, things, actions,
                actions.Contains(ThingAction.ShelvedByStaff) ? Rules.ShelfOptions(store, things).options : null));
        });

        ops.MapPost("/LockAndGetThingsInImportShelvingForProductAtWarehouse", (int warehouseId, int productVariantId, bool overrideAssignment,
            HttpContext context) =>
        {
            var things = Lock(store.ThingsIn(warehouseId, ThingState.InImportBasket).Where(t => t.ProductVariantId == productVariantId),
                User(store, context).Id, overrideAssignment);
            var (options, rest) = Rules.ShelfOptions(store, things);
            var groups = new List<HomogeneousThingsDto>();
            var shelvable = things.Except(rest).ToList();
            if (shelvable.Count > 0)
                groups.Add(Group(store, shelvable, new() { ThingAction.ShelvedByStaff }, options));
            if (rest.Count > 0)
                groups.Add(Group(store, rest, new() { ThingAction.MovedToImportOverflowZoneByStaff }, null));
            return groups;
        });

        ops.MapPost("/LockAndGetThingsAndDistributionInIncomingZoneStateForProductAtWarehouse", (int warehouseId, int productVariantId,
            bool overrideAssignment, HttpContext context) =>
            Lock(store.ThingsIn(warehouseId, ThingState.InIncomingZone).Where(t => t.ProductVariantId == productVariantId),
                    User(store, context).Id, overrideAssignment)
                .GroupBy(t => t.DestinationWarehouseId ?? warehouseId)
                .ToDictionary(g => g.Key, g => Group(store, g.ToList(), new() { ThingAction.SortedToWarehouse }, null)));

        ops.MapPost("/PerformSortingActionOnThingsForWarehouses", (SortingOpsActionDto sorting) =>
        {
            var things = sorting.Things.Select(dto => store.Things.SingleOrDefault(t => t.ThingId == dto.ThingId && t.Version == dto.Version &&
                                                                                        !t.Removed && t.State == ThingState.InIncomingZone)).ToList();
            if (things.Count == 0 || things.Contains(null))
                return Refuse(WarehouseOpsErrorCode.ThingDoesNotExistsInTheWarehouseToSort);
            foreach (var (thing, dto) in things.Zip(sorting.Things))
            {
                (thing.WarehouseId, thing.State, thing.Location, thing.Room, thing.Floor, thing.ShelfZone) =
                    (dto.WarehouseId, ThingState.InTransferZoneReadyForShelving, "Transfer Zone", "", "", "");
                thing.LockedByUserId = null;
                thing.Version++;
            }
            return Results.Ok(SortingResult(store, things.Count));
        });

        ops.MapGet("/GetHangfireBatchStatus", (string jobId) => store.CompletedJobIds.Contains(jobId) ? "Succeeded" : "Failed");

        ops.MapGet("/GetMarketPurchaseSummary", (int warehouseId) => MarketPurchaseCategories.Select(c => new MarketPurchaseCategoryDto
        {
            Category = c.Name,
            MarketPurchaseOpsType = c.Type,
            ProductCount = store.ThingsIn(warehouseId, c.State).Select(t => t.ProductVariantId).Distinct().Count()
        }));

        ops.MapGet("/GetMarketPurchaseProductTasks", (int warehouseId, MarketPurchaseOpsType marketPurchaseOpsType) =>
            ProductTasks(store, store.ThingsIn(warehouseId, MarketPurchaseCategories.Single(c => c.Type == marketPurchaseOpsType).State)));

        ops.MapGet("/GetShelvesInWarehouse", (int warehouseId, StoreLocationType storeLocationType) =>
            store.Shelves.Where(s => s.WarehouseId == warehouseId && s.StoreLocationType == storeLocationType)
                .Select(s => new ShelfDto { Name = s.Name, Room = s.Room, Floor = s.Floor }));
    }

    /// <summary>Sorting more things than this answers with a job id instead of "completed".</summary>
    private const int BackgroundJobThreshold = 10;

    /// <summary>
    /// What a sort answers: "completed", or for a large batch the id of the background job that
    /// does it on the real server. Here the work is done at once and the id kept for the status
    /// calls.
    /// </summary>
    private static string SortingResult(Store store, int thingCount)
    {
        if (thingCount <= BackgroundJobThreshold)
            return "completed";
        var jobId = $"job-{store.CompletedJobIds.Count + 1}";
        store.CompletedJobIds.Add(jobId);
        return jobId;
    }
}
