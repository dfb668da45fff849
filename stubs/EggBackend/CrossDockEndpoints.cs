// Part of the backend stand-in (see Program.cs): the farm endpoints of cross docking: things a
// warehouse sends on for others (vendor orders, rebalance and return items) and receives.
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;

namespace EggBackend;

public static partial class Backend
{
    /// <summary>
    /// The cross-docked things a warehouse works on: those it holds to send on when dispatching,
    /// those in transit to it when receiving.
    /// </summary>
    private static IEnumerable<Thing> CrossDocked(Store store, int warehouseId, CrossDockAction action) =>
        store.ThingsIn(warehouseId, action == CrossDockAction.Dispatch ? ThingState.CrossDockedForDispatch : ThingState.CrossDockedInTransit)
            .Where(t => t.CrossDockEntityType != null);

    /// <summary>The other warehouse of a cross-docked thing: where it goes, or where it came from.</summary>
    private static int? OtherWarehouse(Thing thing, CrossDockAction action) =>
        action == CrossDockAction.Dispatch ? thing.DestinationWarehouseId : thing.SourceWarehouseId;

    private static IEnumerable<Thing> CrossDockedThings(Store store, int warehouseId, CrossDockEntityType entityType, CrossDockAction action,
        int? entityId, int? otherWarehouseId) =>
        CrossDocked(store, warehouseId, action).Where(t => t.CrossDockEntityType == entityType &&
                                                           (entityId == null || t.CrossDockEntityId == entityId) &&
                                                           (otherWarehouseId == null || OtherWarehouse(t, action) == otherWarehouseId));

    private static void MapCrossDock(WebApplication app, Store store)
    {
        var ops = app.MapGroup("/api/WarehouseOps");

        ops.MapGet("/GetCrossDockVendors", (int warehouseId, CrossDockAction crossDockAction) =>
            CrossDocked(store, warehouseId, crossDockAction).Where(t => t.CrossDockEntityType == CrossDockEntityType.VendorOrder)
                .GroupBy(t => t.VendorId)
                .Select(g => new VendorDto
                {
                    VendorId = g.Key ?? 0,
                    Name = store.Vendors.SingleOrDefault(v => v.VendorId == g.Key)?.Name,
                    CrossDockedOrderCount = g.Select(t => t.CrossDockEntityId).Distinct().Count()
                }));

        ops.MapGet("/GetCrossDockWarehouses", (int warehouseId, CrossDockAction crossDockAction, CrossDockEntityType entityType) =>
            CrossDocked(store, warehouseId, crossDockAction).Where(t => t.CrossDockEntityType == entityType)
                .GroupBy(t => OtherWarehouse(t, crossDockAction))
                .Select(g => new CrossDockWarehouseDto
                {
                    Warehouse = store.Warehouse(g.Key ?? 0),
                    ProductVariantCount = g.Select(t => t.ProductVariantId).Distinct().Count()
                }));

        ops.MapGet("/GetCrossDockedEntities", (int crossDockedAtWarehouseId, int vendorId, CrossDockAction crossDockAction) =>
            CrossDocked(store, crossDockedAtWarehouseId, crossDockAction).Where(t => t.CrossDockEntityType == CrossDockEntityType.VendorOrder &&
                                                                                     t.VendorId == vendorId)
                .GroupBy(t => t.CrossDockEntityId)
                .Select(g => new CrossDockedItemDto
                {
                    CrossDockEntity = new CrossDockEntityDto { EntityType = CrossDockEntityType.VendorOrder, EntityId = g.Key ?? 0 },
                    VendorName = store.Vendors.SingleOrDefault(v => v.VendorId == vendorId)?.Name,
                    ProductVariantCount = g.Select(t => t.ProductVariantId).Distinct().Count(),
                    AssignedEmployeeName = store.Users.SingleOrDefault(u => u.Id == g.First().LockedByUserId)?.Name,
                    CrossDockedAtWarehouseId = crossDockedAtWarehouseId,
                    CrossDockAction = crossDockAction
                }));

        ops.MapGet("/GetCrossDockedProducts", (int warehouseId, CrossDockEntityType entityType, CrossDockAction crossDockAction, int? entityId,
            int? otherWarehouseId) =>
            CrossDockedThings(store, warehouseId, entityType, crossDockAction, entityId, otherWarehouseId)
                .GroupBy(t => t.ProductVariantId)
                .Select(g => new CrossDockedProductDto
                {
                    ProductVariant = store.Product(g.Key),
                    Quantity = g.Count(),
                    AssignedEmployeeName = store.Users.SingleOrDefault(u => u.Id == g.First().LockedByUserId)?.Name
                }));

        ops.MapGet("/GetCrossDockedThings", (int warehouseId, CrossDockEntityType entityType, CrossDockAction crossDockAction, int? entityId,
            int? otherWarehouseId, int productVariantId, HttpContext context) =>
        {
            var things = Lock(CrossDockedThings(store, warehouseId, entityType, crossDockAction, entityId, otherWarehouseId)
                .Where(t => t.ProductVariantId == productVariantId), User(store, context).Id, false);
            return things.Count == 0 ? Refuse(WarehouseOpsErrorCode.OperationNotAllowed) : Results.Ok(Group(store, things, Rules.ActionsFor(things[0]), null));
        });

        ops.MapPost("/PerformCrossDockActionOnThings", (CrossDockedThingsDto crossDocked) =>
        {
            var things = crossDocked.Things.Select(dto => store.Things.SingleOrDefault(t => t.ThingId == dto.ThingId && t.Version == dto.Version &&
                !t.Removed && t.WarehouseId == crossDocked.CrossDockedAtWarehouseId)).ToList();
            if (things.Count == 0 || things.Contains(null))
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            foreach (var thing in things)
            {
                (thing.State, thing.DestinationWarehouseId, thing.LockedByUserId) =
                    (ThingState.CrossDockedForDispatch, crossDocked.CrossDockReceivingWarehouseId, null);
                thing.Version++;
            }
            return Results.Ok(new { });
        });
    }
}
