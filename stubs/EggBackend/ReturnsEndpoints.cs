// Part of the backend stand-in (see Program.cs): the farm endpoints of returns (categories,
// things found in a corner, the product search) and of stock rebalancing.
using CynoRex.Core.Forms.DataModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;

namespace EggBackend;

public static partial class Backend
{
    private static readonly (ThingState State, string Name)[] ReturnCategories =
    {
        (ThingState.InReturnZonePreviouslyAssigned, "Previously Assigned"),
        (ThingState.InReturnZoneReturnedFromCdvn, "Returned From CDVN")
    };

    private static IEnumerable<Thing> Excess(Store store, int warehouseId, StoreLocationType type) =>
        store.ThingsIn(warehouseId, ThingState.ExcessAvailableInShelf).Where(t => store.Product(t.ProductVariantId).StoreLocationType == type);

    private static void MapReturns(WebApplication app, Store store)
    {
        var ops = app.MapGroup("/api/WarehouseOps");

        ops.MapGet("/GetReturnsSummary", (int warehouseId) => ReturnCategories.Select(c => new ReturnCategoryDto
        {
            Category = c.Name,
            ThingState = c.State,
            ShipmentCount = store.ThingsIn(warehouseId, c.State).Select(t => t.ShipmentId).Distinct().Count()
        }));

        ops.MapGet("/ProductNameSearch", (string query) =>
            store.Products.Where(p => p.Name.Contains(query ?? "", StringComparison.OrdinalIgnoreCase)).ToList());

        ops.MapPost("/ReportNewThingsFoundInACorner", (int warehouseId, int productVariantId, int count) =>
        {
            if (count < 1 || store.Products.All(p => p.ProductVariantId != productVariantId))
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            for (var i = 0; i < count; i++)
                store.Things.Add(new Thing
                {
                    ThingId = store.Things.Max(t => t.ThingId) + 1, Version = 1, ProductVariantId = productVariantId, WarehouseId = warehouseId,
                    State = ThingState.InReturnZoneNeverAssigned, Location = "Return Zone"
                });
            return Results.Ok(new { });
        });

        ops.MapGet("/GetRebalancingTasksStoreLocationAndItemCount", (int warehouseId) =>
            Enum.GetValues<StoreLocationType>().Select(type => new StoreLocationAndTasksCount
            {
                StoreLocationType = type,
                TotalTaskCount = Excess(store, warehouseId, type).Select(t => (t.ProductVariantId, t.Location)).Distinct().Count()
            }));

        ops.MapGet("/GetRebalancingTasks", (int warehouseId, StoreLocationType storeLocationType) =>
            ProductTasks(store, Excess(store, warehouseId, storeLocationType)));
    }
}
