// Part of the backend stand-in (see Program.cs): the farm endpoints of intra dispatch between two
// warehouses: receiving a shipment by its tag, and returning what goes back.
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;

namespace EggBackend;

public static partial class Backend
{
    private static Shipment IntraShipment(Store store, string shipmentTag) =>
        store.Shipments.SingleOrDefault(s => s.DestinationWarehouseId != null && s.Tag == shipmentTag);

    private static List<Thing> IntraReturnThings(Store store, Shipment shipment, int warehouseId) =>
        store.ThingsIn(warehouseId, ThingState.InIntraReturnZone).Where(t => t.ShipmentId == shipment.ShipmentId).ToList();

    private static void MapIntra(WebApplication app, Store store)
    {
        var ops = app.MapGroup("/api/WarehouseOps");

        ops.MapPost("/PerformIntraReceive", (string shipmentTag, int warehouseId) =>
        {
            var shipment = IntraShipment(store, shipmentTag);
            if (shipment == null || shipment.DestinationWarehouseId != warehouseId)
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            foreach (var thing in store.Things.Where(t => !t.Removed && t.ShipmentId == shipment.ShipmentId && t.State == ThingState.InBasket))
                (thing.WarehouseId, thing.State, thing.Location) = (warehouseId, ThingState.InIntraDispatchReceiveZone, "Intra Receive Zone");
            return Results.Ok(new { });
        });

        ops.MapPost("/PrepareIntraReturn", (string shipmentTag, int warehouseId) =>
        {
            var shipment = IntraShipment(store, shipmentTag);
            if (shipment == null)
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            return Results.Ok(new IntraReturnDto
            {
                ShipmentTag = shipment.Tag,
                ReturnFromWarehouseId = warehouseId,
                ReturnDestinationWarehouse = store.Warehouse(shipment.WarehouseId).Name,
                ReturnByEmployeeBadgeId = shipment.ReturnByEmployeeBadgeId,
                AvailableItemsForIntraReturn = ProductTasks(store, IntraReturnThings(store, shipment, warehouseId)),
                UnknownItems = shipment.UnknownItems
            });
        });

        ops.MapGet("/GetThingsForIntraReturn", (string shipmentTag, int warehouseId, int productVariantId) =>
        {
            var shipment = IntraShipment(store, shipmentTag);
            var things = shipment == null ? new List<Thing>() : IntraReturnThings(store, shipment, warehouseId)
                .Where(t => t.ProductVariantId == productVariantId).ToList();
            return things.Count == 0 ? Refuse(WarehouseOpsErrorCode.OperationNotAllowed) : Results.Ok(Group(store, things, Rules.ActionsFor(things[0]), null));
        });

        ops.MapPost("/PerformIntraReturn", (string shipmentTag, int warehouseId) =>
        {
            var shipment = IntraShipment(store, shipmentTag);
            if (shipment == null)
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            foreach (var thing in IntraReturnThings(store, shipment, warehouseId))
            {
                Rules.Apply(store, ThingAction.SentToDispatchWarehouseByStaff, thing, Array.Empty<string>());
            }
            return Results.Ok(new { });
        });
    }
}
