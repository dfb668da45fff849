// Part of the backend stand-in (see Program.cs): the warehouse records behind the DTOs the app
// reads: products, things (single units), shipments and shelves, as seed.json holds them.
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;

namespace EggBackend;

public class Thing
{
    public int ThingId { get; set; }
    public int Version { get; set; }
    public int ProductVariantId { get; set; }
    public int WarehouseId { get; set; }
    public ThingState State { get; set; }
    public string Location { get; set; }
    public string Room { get; set; }
    public string Floor { get; set; }
    public string ShelfZone { get; set; }
    public int? ShipmentId { get; set; }
    public int? LockedByUserId { get; set; }

    /// <summary>The warehouse a thing is bound for (sorting, export, transit, cross dock).</summary>
    public int? DestinationWarehouseId { get; set; }

    /// <summary>A cross-docked thing: what brought it, from where, and whose it is.</summary>
    public CrossDockEntityType? CrossDockEntityType { get; set; }
    public int? CrossDockEntityId { get; set; }
    public int? SourceWarehouseId { get; set; }
    public int? VendorId { get; set; }

    /// <summary>Reported missing, damaged and so on: gone from every list.</summary>
    public bool Removed { get; set; }
}

public class Shipment
{
    public int ShipmentId { get; set; }
    public int WarehouseId { get; set; }
    public string Tag { get; set; }
    public string Prefix { get; set; }
    public string Postfix { get; set; }
    public int? Group { get; set; }
    public string Area { get; set; }

    /// <summary>When the delivery slot starts, counted from the stand-in's start.</summary>
    public int SlotStartInMinutes { get; set; }
    public int SlotLengthInMinutes { get; set; } = 60;
    public DateTimeOffset SlotStart { get; set; }
    public bool IsCorporateOrder { get; set; }
    public bool Is15MinDelivery { get; set; }
    public bool IsReady { get; set; }
    public int? LockedByUserId { get; set; }

    /// <summary>An intra-dispatch shipment's receiving warehouse, and who takes its returns back.</summary>
    public int? DestinationWarehouseId { get; set; }
    public string ReturnByEmployeeBadgeId { get; set; }
    public Egg.Shared.Domain.SkuSlotDtoForWhOps[] UnknownItems { get; set; } = Array.Empty<Egg.Shared.Domain.SkuSlotDtoForWhOps>();
}

public class Shelf
{
    public string Name { get; set; }
    public int WarehouseId { get; set; }
    public string Room { get; set; }
    public string Floor { get; set; }
    public string Zone { get; set; }
    public StoreLocationType StoreLocationType { get; set; }
    public int Capacity { get; set; } = 50;
}

public class Carton
{
    public int CartonId { get; set; }
    public int Version { get; set; }
    public int ProductVariantId { get; set; }
    public int WarehouseId { get; set; }
    public int CartonSize { get; set; }

    /// <summary>HeldInShelfForExport waits to be picked, InTransferZoneReadyForShelving to be shelved.</summary>
    public ThingState State { get; set; }
    public string Location { get; set; }
    public string Room { get; set; }
    public string Floor { get; set; }
    public string ShelfZone { get; set; }
    public int? LockedByUserId { get; set; }
}

public class ShelfAuditTask
{
    public int ShelfAuditTaskId { get; set; }
    public int WarehouseId { get; set; }
    public string ShelfName { get; set; }
    public Egg.Grocery.Shared.Inventory.AuditType AuditType { get; set; }
    public Egg.Grocery.Shared.Inventory.FlaggingType FlaggingType { get; set; }
    public Egg.Grocery.Shared.Inventory.ShelfAuditTaskFilterType Filter { get; set; }

    /// <summary>The products still to be counted.</summary>
    public List<int> ProductVariantIds { get; set; } = new();
    public bool Completed { get; set; }
}

public class Complaint
{
    public int ComplaintId { get; set; }
    public int WarehouseId { get; set; }
    public int ProductVariantId { get; set; }
    public Egg.Shared.Domain.Complaints.ComplaintType ComplaintType { get; set; }

    /// <summary>The shelves already checked, with the quantity logged on each.</summary>
    public Dictionary<string, int> LoggedShelves { get; set; } = new();
    public bool Completed { get; set; }
}

/// <summary>
/// A package of the transport server: where it is, where it goes, and what happened to it.
/// </summary>
public class Package
{
    public string TrackingRef { get; set; }
    public string MerchantRef { get; set; }
    public string CurrentHub { get; set; }
    public string ToHub { get; set; }
    public string MerchantHub { get; set; }
    public string Status { get; set; }
    public Egg.Forms.Shared.DataModels.AddressInfoDto AddressInfo { get; set; }
    public int SlotStartInMinutes { get; set; }
    public decimal CashToCollect { get; set; }
    public decimal StockValue { get; set; }
    public string Weight { get; set; }

    /// <summary>Newest first.</summary>
    public List<Egg.Forms.Shared.DataModels.TransportTaskHistoryItemDto> History { get; set; } = new();
}
