// Part of the backend stand-in (see Program.cs): the servers' data, in memory, loaded at start
// from seed.json. Every endpoint reads and changes it under one lock.
using System.Text.Json;
using System.Text.Json.Serialization;
using CynoRex.Core.Forms.DataModels;
using Egg.Forms.Shared.DataModels;
using Egg.Shared.Domain.Fulfillment;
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

    [JsonIgnore] public Dictionary<string, SeedUser> Sessions { get; } = new();
    [JsonIgnore] public Dictionary<string, string> OtpsByPhoneNumber { get; } = new();

    public static Store Load(string path) =>
        JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() }
        });

    public WarehouseDtoForWhOps Warehouse(int id) => Warehouses.SingleOrDefault(w => w.Id == id);

    public List<WarehouseDtoForWhOps> WarehousesWithIds(Dictionary<int, List<int>> idsByWarehouseId, int warehouseId) =>
        idsByWarehouseId.GetValueOrDefault(warehouseId, new List<int>()).Select(Warehouse).Where(w => w != null).ToList();
}
