// Part of the backend stand-in (see Program.cs): the farm endpoints of audits: stock on a shelf
// and the actions on it, shelf audit tasks, and complaints checked shelf by shelf.
using Egg.Grocery.Shared.Inventory;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Complaints;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Complaint;
using Egg.Wire.Domain.Inventory;
using Egg.Wire.ErrorCode;

namespace EggBackend;

public static partial class Backend
{
    private static List<Thing> ThingsOnShelf(Store store, int warehouseId, int productVariantId, string shelfName) =>
        store.ThingsIn(warehouseId, ThingState.HeldInShelf).Where(t => t.ProductVariantId == productVariantId && t.Location == shelfName).ToList();

    private static StockDto Stock(Store store, int warehouseId, int productVariantId, string shelfName)
    {
        var things = ThingsOnShelf(store, warehouseId, productVariantId, shelfName);
        var cartons = store.Cartons.Where(c => c.WarehouseId == warehouseId && c.ProductVariantId == productVariantId &&
                                               c.Location == shelfName && c.State == ThingState.HeldInShelf).ToList();
        var shelf = store.Shelves.FirstOrDefault(s => s.WarehouseId == warehouseId && s.Name == shelfName);
        return new StockDto
        {
            ProductVariant = store.Product(productVariantId),
            ShelfName = shelfName,
            Room = shelf?.Room,
            Floor = shelf?.Floor,
            Quantity = things.Count,
            QuantityAvailable = things.Count(t => t.ShipmentId == null && t.LockedByUserId == null),
            NumberOfCartons = cartons.Count,
            CartonSize = cartons.FirstOrDefault()?.CartonSize ?? 0
        };
    }

    private static void MapAudits(WebApplication app, Store store)
    {
        var ops = app.MapGroup("/api/WarehouseOps");

        ops.MapGet("/SearchStock", (int warehouseId, string query) =>
            store.ThingsIn(warehouseId, ThingState.HeldInShelf)
                .Where(t => t.Location.Contains(query, StringComparison.OrdinalIgnoreCase) ||
                            store.Product(t.ProductVariantId).Name.Contains(query, StringComparison.OrdinalIgnoreCase))
                .Select(t => (t.ProductVariantId, t.Location)).Distinct()
                .Select(s => Stock(store, warehouseId, s.ProductVariantId, s.Location)));

        ops.MapPost("/VerifyAudit", (int warehouseId, int productVariantId, string shelfName) =>
        {
            store.VerifiedAudits.Add($"{warehouseId}|{productVariantId}|{shelfName}");
            return Results.Ok(new { });
        });

        ops.MapPost("/ReportStockAction", (int warehouseId, int productVariantId, string shelfName, ThingAction action, int count, bool inCartons) =>
        {
            var shelf = store.Shelves.FirstOrDefault(s => s.WarehouseId == warehouseId && s.Name == shelfName);
            if (action == ThingAction.FoundSomeShit)
            {
                for (var i = 0; i < count; i++)
                {
                    if (inCartons)
                        store.Cartons.Add(new Carton
                        {
                            CartonId = store.Cartons.Select(c => c.CartonId).DefaultIfEmpty(7000).Max() + 1, Version = 1,
                            ProductVariantId = productVariantId, WarehouseId = warehouseId, State = ThingState.HeldInShelf,
                            CartonSize = store.Cartons.FirstOrDefault(c => c.ProductVariantId == productVariantId)?.CartonSize ?? 1,
                            Location = shelfName, Room = shelf?.Room, Floor = shelf?.Floor, ShelfZone = shelf?.Zone
                        });
                    else
                        store.Things.Add(new Thing
                        {
                            ThingId = store.Things.Max(t => t.ThingId) + 1, Version = 1, ProductVariantId = productVariantId,
                            WarehouseId = warehouseId, State = ThingState.HeldInShelf, Location = shelfName, Room = shelf?.Room,
                            Floor = shelf?.Floor, ShelfZone = shelf?.Zone
                        });
                }
                return Results.Ok(Stock(store, warehouseId, productVariantId, shelfName));
            }
            var available = ThingsOnShelf(store, warehouseId, productVariantId, shelfName)
                .Where(t => t.ShipmentId == null && t.LockedByUserId == null).ToList();
            if (count < 1 || count > available.Count)
                return Refuse(WarehouseOpsErrorCode.CantPerformActionDueToCurrentQty);
            foreach (var thing in available.Take(count))
            {
                switch (action)
                {
                    case ThingAction.MarkedForRecallByStaff:
                        (thing.State, thing.Location, thing.DestinationWarehouseId) = (ThingState.InRecallTransit, "Recall Transit",
                            store.Warehouses.First(w => w.Type == Egg.Shared.Domain.Fulfillment.WarehouseType.NonPerishableSourcing).Id);
                        break;
                    case ThingAction.SentToVendorReplacementZoneByStaff:
                        (thing.State, thing.Location) = (ThingState.InVendorReplacementZone, "Vendor Replacement Zone");
                        break;
                    default:
                        thing.Removed = true;
                        break;
                }
                thing.Version++;
            }
            return Results.Ok(Stock(store, warehouseId, productVariantId, shelfName));
        });

        ops.MapGet("/GetShelfAuditTasks", (int warehouseId, ShelfAuditTaskFilterType filter) =>
            store.ShelfAuditTasks.Where(t => t.WarehouseId == warehouseId && t.Filter == filter && !t.Completed)
                .Select(t =>
                {
                    var shelf = store.Shelves.FirstOrDefault(s => s.WarehouseId == warehouseId && s.Name == t.ShelfName);
                    return new ShelfAuditTaskDto
                    {
                        ShelfAuditTaskId = t.ShelfAuditTaskId, ShelfName = t.ShelfName, Room = shelf?.Room, Floor = shelf?.Floor,
                        ShelfZone = shelf?.Zone, AuditType = t.AuditType, FlaggingType = t.FlaggingType
                    };
                }));

        ops.MapGet("/GetShelfAuditTaskProducts", (int shelfAuditTaskId) =>
            store.ShelfAuditTasks.Single(t => t.ShelfAuditTaskId == shelfAuditTaskId).ProductVariantIds.Select(store.Product));

        ops.MapGet("/GetSystemShelfQuantityForAuditTask", (int shelfAuditTaskId, int productVariantId) =>
        {
            var task = store.ShelfAuditTasks.Single(t => t.ShelfAuditTaskId == shelfAuditTaskId);
            return ThingsOnShelf(store, task.WarehouseId, productVariantId, task.ShelfName).Count;
        });

        ops.MapPost("/ReportShelfAuditQuantity", (int shelfAuditTaskId, int productVariantId, int observedQuantity, FlaggingType? discrepancy) =>
        {
            var task = store.ShelfAuditTasks.Single(t => t.ShelfAuditTaskId == shelfAuditTaskId);
            var things = ThingsOnShelf(store, task.WarehouseId, productVariantId, task.ShelfName);
            if (!task.ProductVariantIds.Contains(productVariantId) || observedQuantity != things.Count && discrepancy == null)
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            // What the shelf lacks is gone for the reason given.
            foreach (var thing in things.Skip(observedQuantity))
                thing.Removed = true;
            task.ProductVariantIds.Remove(productVariantId);
            return Results.Ok(new { });
        });

        ops.MapPost("/CompleteShelfAuditTask", (int shelfAuditTaskId) =>
        {
            var task = store.ShelfAuditTasks.Single(t => t.ShelfAuditTaskId == shelfAuditTaskId);
            if (task.ProductVariantIds.Count > 0)
                return Refuse(WarehouseOpsErrorCode.OperationNotAllowed);
            task.Completed = true;
            return Results.Ok(new { });
        });

        ops.MapGet("/GetComplaintAuditProducts", (int warehouseId) =>
            store.Complaints.Where(c => c.WarehouseId == warehouseId && !c.Completed).Select(c => new ComplaintAuditProductDto
            {
                ComplaintId = c.ComplaintId, ComplaintType = c.ComplaintType, Product = store.Product(c.ProductVariantId)
            }));

        ops.MapGet("/GetComplaintAuditShelves", (int warehouseId, int complaintId) =>
        {
            var complaint = store.Complaints.Single(c => c.ComplaintId == complaintId);
            return store.ThingsIn(warehouseId, ThingState.HeldInShelf)
                .Where(t => t.ProductVariantId == complaint.ProductVariantId && !complaint.LoggedShelves.ContainsKey(t.Location))
                .Select(t => t.Location).Distinct()
                .Select(shelf => Stock(store, warehouseId, complaint.ProductVariantId, shelf));
        });

        ops.MapPost("/LogComplaintAuditQuantity", (int warehouseId, int complaintId, string shelfName, int quantity) =>
        {
            var complaint = store.Complaints.Single(c => c.ComplaintId == complaintId);
            var things = ThingsOnShelf(store, warehouseId, complaint.ProductVariantId, shelfName);
            if (quantity > things.Count)
                return Refuse(WarehouseOpsErrorCode.CantPerformActionDueToCurrentQty);
            complaint.LoggedShelves[shelfName] = quantity;
            // For missing things the number is what is still on the shelf, and the rest are gone; the
            // other complaints take the number of bad things off it.
            var gone = complaint.ComplaintType == Egg.Shared.Domain.Complaints.ComplaintType.ItemMissing ? things.Skip(quantity) : things.Take(quantity);
            foreach (var thing in gone)
                thing.Removed = true;
            return Results.Ok(new { });
        });

        ops.MapPost("/CompleteComplaintAudit", (int warehouseId, int complaintId) =>
        {
            store.Complaints.Single(c => c.ComplaintId == complaintId).Completed = true;
            return Results.Ok(new { });
        });
    }
}
