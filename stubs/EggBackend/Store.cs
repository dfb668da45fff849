// Part of the backend stand-in (see Program.cs): the servers' data, in memory, loaded at start
// from seed.json. Every endpoint reads and changes it under one lock.
using System.Text.Json;
using System.Text.Json.Serialization;
using CynoRex.Core.Forms.DataModels;
using Egg.Forms.Shared.DataModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Catalog;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.Domain.Customers;

namespace EggBackend;

public class SeedUser : UserDto
{
    public string Password { get; set; }
    public EmployeePerformanceTrackingDto Performance { get; set; } = new();
}

public class Store
{
    public List<MetropolitanAreaDtoForWhOps> MetropolitanAreas { get; set; } = new();
    public List<WarehouseDtoForWhOps> Warehouses { get; set; } = new();
    public List<SeedUser> Users { get; set; } = new();

    /// <summary>Import warehouse ids by export warehouse id.</summary>
    public Dictionary<int, List<int>> ImportWarehouses { get; set; } = new();

    /// <summary>Recipient warehouse ids by non-perishable sourcing warehouse id.</summary>
    public Dictionary<int, List<int>> RecipientWarehouses { get; set; } = new();

    public AppUpdateInfoDto LatestAppUpdate { get; set; }

    public List<ProductVariantDto> Products { get; set; } = new();
    public List<Thing> Things { get; set; } = new();
    public List<Shipment> Shipments { get; set; } = new();
    public List<Shelf> Shelves { get; set; } = new();
    public List<Carton> Cartons { get; set; } = new();
    public List<ShelfAuditTask> ShelfAuditTasks { get; set; } = new();
    public List<Complaint> Complaints { get; set; } = new();
    public List<VendorDto> Vendors { get; set; } = new();
    public List<Package> Packages { get; set; } = new();
    [JsonIgnore] public List<string> VerifiedAudits { get; } = new();
    public List<MarketPurchaseShelfDto> MarketPurchaseShelves { get; set; } = new();

    [JsonIgnore] public Dictionary<string, SeedUser> Sessions { get; } = new();
    [JsonIgnore] public List<string> CompletedJobIds { get; } = new();
    [JsonIgnore] public Dictionary<string, string> OtpsByPhoneNumber { get; } = new();

    public static Store Load(string path)
    {
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() }
        });
        var now = DateTimeOffset.Now;
        var thisMinute = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, now.Offset);
        foreach (var shipment in store.Shipments)
            shipment.SlotStart = thisMinute.AddMinutes(shipment.SlotStartInMinutes);
        return store;
    }

    public ProductVariantDto Product(int productVariantId) => Products.Single(p => p.ProductVariantId == productVariantId);

    /// <summary>The things at a warehouse in any of the given states, leaving out removed ones.</summary>
    public IEnumerable<Thing> ThingsIn(int warehouseId, ThingState state) =>
        Things.Where(t => !t.Removed && t.WarehouseId == warehouseId && t.State.HasAnyOverlap(state));

    public WarehouseDtoForWhOps Warehouse(int id) => Warehouses.SingleOrDefault(w => w.Id == id);

    public List<WarehouseDtoForWhOps> WarehousesWithIds(Dictionary<int, List<int>> idsByWarehouseId, int warehouseId) =>
        idsByWarehouseId.GetValueOrDefault(warehouseId, new List<int>()).Select(Warehouse).Where(w => w != null).ToList();
}
