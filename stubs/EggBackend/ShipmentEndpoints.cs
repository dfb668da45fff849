// Part of the backend stand-in (see Program.cs): the farm endpoints of shipment work (order
// picking, basket cleanup, 15-minute deliveries) and of actions on things.
using System.Text.Json;
using Egg.Forms.Shared.DataModels;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;

namespace EggBackend;

public static partial class Backend
{
    /// <summary>
    /// The states of the things a shipment operation works on.
    /// </summary>
    private static ThingState ShipmentStateFor(WarehouseOpsType opsType, ThingState? requested) => requested ?? opsType switch
    {
        WarehouseOpsType.OrderPicking => ThingState.HeldInShelfForLocal | ThingState.HeldInImportOverflowZone | ThingState.InIntraDispatchReceiveZone,
        WarehouseOpsType.CleanUpBasket => ThingState.BanishedFromBasket,
        WarehouseOpsType.MergePurchase => ThingState.HeldInPurchaseShelfForLocal | ThingState.HeldInPurchaseShelfForIntraDispatch,
        WarehouseOpsType.IntraDispatchPicking => ThingState.HeldInShelfForIntraDispatch,
        WarehouseOpsType.IntraDispatchMerging => ThingState.InIntraDispatchReceiveZone,
        WarehouseOpsType.OpsFor15MinDeliveries => (ThingState) ~0L,
        _ => 0
    };

    private static ThingState? ParseState(string stateStr) =>
        string.IsNullOrEmpty(stateStr) ? null : Enum.Parse<ThingState>(stateStr);

    private static string AreaOf(StoreLocationType type) => type == StoreLocationType.Freezer ? "Freezer" : type.ToString();

    private static ShipmentTaskDto ShipmentTask(Store store, Shipment shipment)
    {
        var things = store.Things.Where(t => !t.Removed && t.ShipmentId == shipment.ShipmentId).ToList();
        var types = things.Select(t => store.Product(t.ProductVariantId).StoreLocationType).ToList();
        return new ShipmentTaskDto
        {
            ShipmentId = shipment.ShipmentId,
            ShipmentTag = shipment.Tag,
            ShipmentPrefix = shipment.Prefix,
            ShipmentPostfix = shipment.Postfix,
            ShipmentGroup = shipment.Group,
            Address = new ShipmentAddressDto { Area = shipment.Area },
            DeliverySlot = new DeliverySlotDto { StartTime = shipment.SlotStart, EndTime = shipment.SlotStart.AddMinutes(shipment.SlotLengthInMinutes) },
            IsCorporateOrder = shipment.IsCorporateOrder,
            AssignedToEmployeeName = store.Users.SingleOrDefault(u => u.Id == shipment.LockedByUserId)?.Name,
            LocationCounts = types.GroupBy(t => t == StoreLocationType.Freezer ? "Frozen" : t.ToString()).ToDictionary(g => g.Key, g => g.Count()),
            ShipmentThingAreas = types.Select(AreaOf).Distinct().ToList(),
            ShipmentOpsSummary = new ShipmentOpsSummaryDto { PickedCount = things.Count(t => t.State == ThingState.InBasket), TotalCount = things.Count },
            IsPrepared = things.Count > 0 && things.All(t => t.State == ThingState.InBasket),
            Is15MinDelivery = shipment.Is15MinDelivery
        };
    }

    private static void MapShipments(WebApplication app, Store store)
    {
        var ops = app.MapGroup("/api/WarehouseOps");

        ops.MapGet("/GetShipmentTasks", (int warehouseId, WarehouseOpsType opsType, bool fifteenMinuteShipmentsOnly, string stateStr) =>
        {
            var state = ShipmentStateFor(opsType, ParseState(stateStr));
            return store.Shipments
                .Where(s => s.WarehouseId == warehouseId && !s.IsReady)
                .Where(s => !fifteenMinuteShipmentsOnly || s.Is15MinDelivery)
                .Where(s => opsType != WarehouseOpsType.OpsFor15MinDeliveries || s.Is15MinDelivery)
                .Where(s => store.Things.Any(t => !t.Removed && t.ShipmentId == s.ShipmentId && t.State.HasAnyOverlap(state)))
                .Select(s => ShipmentTask(store, s))
                .ToList();
        });

        ops.MapPost("/LockAndGetThingsInStateForShipmentAtWarehouse",
            (int shipmentId, string stateStr, int warehouseId, bool overrideAssignment, HttpContext context) =>
            {
                var user = User(store, context);
                var shipment = store.Shipments.SingleOrDefault(s => s.ShipmentId == shipmentId && s.WarehouseId == warehouseId);
                if (shipment == null || shipment.LockedByUserId is { } holder && holder != user.Id && !overrideAssignment)
                    return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
                shipment.LockedByUserId = user.Id;
                var state = ParseState(stateStr) ?? 0;
                var things = store.ThingsIn(warehouseId, state).Where(t => t.ShipmentId == shipmentId);
                // One group a product and place, as the app shows them.
                return Results.Ok(things.GroupBy(t => (t.ProductVariantId, t.Location, t.State))
                    .Select(g =>
                    {
                        var group = Group(store, g.ToList(), Rules.ActionsFor(g.First()), Rules.ShelfOptions(store, g.ToList()).options);
                        group.InfoDictionary = new Dictionary<string, string>
                        {
                            ["Shipment"] = $"#{shipment.Prefix}-{shipment.Postfix}", ["State"] = g.Key.State.ToString()
                        };
                        return group;
                    })
                    .OrderBy(h => h.Location)
                    .ToList());
            });

        ops.MapPost("/UnlockSelectedShipment", (int shipmentId, int warehouseId, HttpContext context) =>
        {
            var shipment = store.Shipments.SingleOrDefault(s => s.ShipmentId == shipmentId && s.WarehouseId == warehouseId);
            if (shipment != null && shipment.LockedByUserId == User(store, context).Id)
                shipment.LockedByUserId = null;
            return Results.Ok(new { });
        });

        ops.MapPost("/MarkReadyFifteenMinuteShipment", (int shipmentId) =>
        {
            var shipment = store.Shipments.SingleOrDefault(s => s.ShipmentId == shipmentId);
            if (shipment == null || !ShipmentTask(store, shipment).IsPrepared)
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            shipment.IsReady = true;
            return Results.Ok(new { });
        });

        ops.MapPost("/PerformActionOnThings", (WarehouseOpsActionDto action, HttpContext context) =>
        {
            var user = User(store, context);
            var things = (action.Things ?? new List<ThingDto>())
                .Select(dto => store.Things.SingleOrDefault(t => t.ThingId == dto.ThingId && t.Version == dto.Version && !t.Removed
                                                                  && t.WarehouseId == action.CurrentWarehouseId))
                .ToList();
            if (things.Count == 0 || things.Any(t => t == null || !Rules.ActionsFor(t).Contains(action.Action)))
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            var args = (action.ActionArgs ?? Array.Empty<object>()).Select(a => a is JsonElement e ? e.ToString() : a?.ToString()).ToArray();
            // Picking and reshelving returns count towards the employee's figures.
            if (action.Action == ThingAction.PickedByStaff ||
                action.Action == ThingAction.ShelvedByStaff && things[0].State == ThingState.InReturnReshelvingZone)
                user.Performance.PickedThingsCount += things.Count;
            foreach (var thing in things)
                Rules.Apply(store, action.Action, thing, args);
            return Results.Ok(user.Performance.PickedThingsCount);
        });

        ops.MapGet("/GetAllActiveMarketPurchaseShelves", (int warehouseId) => store.MarketPurchaseShelves);
        ops.MapGet("/GetAllActiveNonPerishableSourcingWarehouses", () =>
            store.Warehouses.Where(w => w.Type == WarehouseType.NonPerishableSourcing));
    }
}
