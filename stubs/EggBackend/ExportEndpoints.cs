// Part of the backend stand-in (see Program.cs): the farm endpoints of an export warehouse:
// cartons to pick and shelve, things to pick and to sort for the import warehouses.
using Egg.Forms.Shared.DataModels;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;

namespace EggBackend;

public static partial class Backend
{
    private static ThingState CartonStateFor(WarehouseOpsType opsType) =>
        opsType == WarehouseOpsType.CartonPicking ? ThingState.HeldInShelfForExport : ThingState.InTransferZoneReadyForShelving;

    private static void MapExport(WebApplication app, Store store)
    {
        var ops = app.MapGroup("/api/WarehouseOps");

        ops.MapGet("/GetCartonTasks", (int warehouseId, WarehouseOpsType opsType) =>
            store.Cartons.Where(c => c.WarehouseId == warehouseId && c.State == CartonStateFor(opsType))
                .GroupBy(c => (c.ProductVariantId, c.Location))
                .Select(g => new ProductTaskDto
                {
                    ProductVariant = store.Product(g.Key.ProductVariantId),
                    ThingState = g.First().State,
                    ContextualLocation = g.Key.Location,
                    Room = g.First().Room,
                    Floor = g.First().Floor,
                    ShelfZone = g.First().ShelfZone,
                    Quantity = g.Count(),
                    CartonSize = g.First().CartonSize,
                    AssignedToEmployeeName = store.Users.SingleOrDefault(u => u.Id == g.First().LockedByUserId)?.Name
                }));

        ops.MapPost("/LockAndGetCartonsForProductAtWarehouse", (WarehouseOpsType opsType, int warehouseId, int productVariantId,
            string contextualLocation, HttpContext context) =>
        {
            var user = User(store, context);
            var cartons = store.Cartons.Where(c => c.WarehouseId == warehouseId && c.ProductVariantId == productVariantId &&
                                                   c.State == CartonStateFor(opsType) && c.Location == contextualLocation &&
                                                   (c.LockedByUserId == null || c.LockedByUserId == user.Id)).ToList();
            if (cartons.Count == 0)
                return Results.Json<HomogeneousCartonsDto>(null);
            cartons.ForEach(c => c.LockedByUserId = user.Id);
            var product = store.Product(productVariantId);
            var shelves = store.Shelves.Where(s => s.WarehouseId == warehouseId && s.StoreLocationType == product.StoreLocationType)
                .Select(s => $"{s.Name}|{s.Room}|{s.Floor}|{s.Zone}|{Math.Min(cartons.Count, Math.Max(0, s.Capacity - store.Cartons.Count(c => c.Location == s.Name && c.State == ThingState.HeldInShelf)))}");
            return Results.Ok(new HomogeneousCartonsDto
            {
                Cartons = cartons.Select(c => new CartonDto { CartonId = c.CartonId, Version = c.Version }).ToList(),
                ProductVariant = product,
                CartonSize = cartons[0].CartonSize,
                AvailableActions = new() { opsType == WarehouseOpsType.CartonPicking ? ThingAction.PickedByStaff : ThingAction.ShelvedByStaff },
                ActionArgOptions = new Dictionary<ThingAction, IEnumerable<string>> { [ThingAction.ShelvedByStaff] = shelves.ToList() },
                InfoDictionary = new Dictionary<string, string> { ["Location"] = contextualLocation, ["Carton Size"] = cartons[0].CartonSize.ToString() }
            });
        });

        ops.MapPost("/PerformCartonAction", (CartonActionDto action, HttpContext context) =>
        {
            var user = User(store, context);
            var cartons = (action.Cartons ?? new List<CartonDto>()).Select(dto => store.Cartons.SingleOrDefault(c =>
                c.CartonId == dto.CartonId && c.Version == dto.Version && c.WarehouseId == action.CurrentWarehouseId)).ToList();
            if (cartons.Count == 0 || cartons.Contains(null))
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            var shelf = store.Shelves.FirstOrDefault(s => s.WarehouseId == action.CurrentWarehouseId &&
                                                          s.Name == action.ActionArgs?.FirstOrDefault()?.ToString());
            foreach (var carton in cartons)
            {
                if (action.Action == ThingAction.PickedByStaff)
                    (carton.State, carton.Location) = (ThingState.InBasket, "Basket");
                else
                    (carton.State, carton.Location, carton.Room, carton.Floor, carton.ShelfZone) =
                        (ThingState.HeldInShelf, shelf?.Name ?? carton.Location, shelf?.Room, shelf?.Floor, shelf?.Zone);
                carton.LockedByUserId = null;
                carton.Version++;
            }
            if (action.Action == ThingAction.PickedByStaff)
                user.Performance.PickedThingsCount += cartons.Count;
            return Results.Ok(user.Performance.PickedThingsCount);
        });

        ops.MapGet("/GetExportProductTasks", (int exportWarehouseId, int importWarehouseId, string stateStr) =>
            ProductTasks(store, store.ThingsIn(exportWarehouseId, ParseState(stateStr) ?? 0).Where(t => t.DestinationWarehouseId == importWarehouseId)));

        ops.MapPost("/LockAndGetThingsInStateForExportProductAtWarehouse", (string stateStr, int exportWarehouseId, int importWarehouseId,
            int productVariantId, string contextualLocation, HttpContext context) =>
        {
            var things = Lock(store.ThingsIn(exportWarehouseId, ParseState(stateStr) ?? 0).Where(t =>
                t.DestinationWarehouseId == importWarehouseId && t.ProductVariantId == productVariantId &&
                (string.IsNullOrEmpty(contextualLocation) || t.Location == contextualLocation)), User(store, context).Id, false);
            return things.Count == 0 ? Refuse(WarehouseOpsErrorCode.OperationNotAllowed) : Results.Ok(Group(store, things, Rules.ActionsFor(things[0]), null));
        });

        ops.MapPost("/LockAndGetThingsAndDistributionInStateForExportProductAtWarehouse", (string stateStr, int warehouseId, int productVariantId,
            HttpContext context) =>
            Lock(store.ThingsIn(warehouseId, ParseState(stateStr) ?? 0).Where(t => t.ProductVariantId == productVariantId), User(store, context).Id, false)
                .GroupBy(t => t.DestinationWarehouseId ?? warehouseId)
                .ToDictionary(g => g.Key, g => Group(store, g.ToList(), new() { ThingAction.SortedToExportWarehouse }, null)));

        ops.MapPost("/PerformSortingActionOnExportItems", (SortingOpsActionDto sorting) =>
        {
            var things = sorting.Things.Select(dto => store.Things.SingleOrDefault(t => t.ThingId == dto.ThingId && t.Version == dto.Version &&
                !t.Removed && t.State.HasAnyOverlap(ThingState.HeldInUnboxingZoneForExport | ThingState.ReservedInUnboxingZoneForExport))).ToList();
            if (things.Count == 0 || things.Contains(null))
                return Refuse(WarehouseOpsErrorCode.CantPerformActionDueToCurrentQty);
            foreach (var (thing, dto) in things.Zip(sorting.Things))
            {
                (thing.State, thing.DestinationWarehouseId, thing.Location) = (ThingState.HeldInShelfForExport, dto.WarehouseId, "Export Shelf");
                thing.LockedByUserId = null;
                thing.Version++;
            }
            return Results.Ok(SortingResult(store, things.Count));
        });
    }
}
