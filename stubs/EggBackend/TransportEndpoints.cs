// Part of the backend stand-in (see Program.cs): the Transport server's task endpoints: a
// package's history, task and valid actions at a hub, the actions, and the scan at a hub. An
// unknown tracking reference answers 404.
using Egg.Forms.Shared.DataModels;
using Egg.Wire.Domain.Transport;
using Egg.Wire.ErrorCode;

namespace EggBackend;

public static partial class Backend
{
    private static readonly DateTimeOffset TransportStart = DateTimeOffset.Now;

    private static void Record(Package package, string status)
    {
        package.Status = status;
        package.History.Insert(0, new TransportTaskHistoryItemDto
        {
            TrackingRef = package.TrackingRef, MerchantRef = package.MerchantRef, AddressInfo = package.AddressInfo,
            SlotStart = TransportStart.AddMinutes(package.SlotStartInMinutes), SlotEnd = TransportStart.AddMinutes(package.SlotStartInMinutes + 60),
            CashToCollect = package.CashToCollect, StockValue = package.StockValue, Weight = package.Weight, Status = status,
            MerchantHub = package.MerchantHub
        });
    }

    /// <summary>What a hub may do with a package: only the hub holding it acts, by the package's status.</summary>
    private static List<string> ValidActions(Store store, Package package, string hub)
    {
        if (package.CurrentHub != hub)
            return new List<string>();
        var otherHubs = store.Warehouses.Select(w => w.Name.Replace(" ", "")).Append("SortingHubDhaka").Where(h => h != hub).Distinct();
        return package.Status switch
        {
            "AtHub" => new[] { "DelegateToDelivery", "ReconcileDelivery" }.Concat(otherHubs.Select(h => $"SortToHub {h}")).Append("MarkMissing").ToList(),
            "Rescheduled" => new List<string> { "MarkRescheduledAsReady", "MarkMissing" },
            "Returned" => new List<string> { "DelegateToReturnDelivery", $"SortReturnToHub {package.MerchantHub}", "ReconcileFailure" },
            _ => new List<string>()
        };
    }

    private static void MapTransport(WebApplication app, Store store)
    {
        var tasks = app.MapGroup("/api/Task");
        Package Find(string trackingRef) => store.Packages.SingleOrDefault(p => p.TrackingRef == trackingRef);

        tasks.MapGet("/GetTaskHistory", (string trackingRef) =>
            Find(trackingRef) is { } package ? Results.Ok(package.History) : Results.NotFound());

        tasks.MapGet("/GetTask", (string trackingRef) => Find(trackingRef) is { } package
            ? Results.Ok(new TransportTaskDto
            {
                Info = new Info { ManagingHub = package.CurrentHub, MerchantHub = package.MerchantHub },
                ThirdPartyDeliveryTask = new ThirdPartyDeliveryTask
                {
                    ToHub = package.ToHub,
                    DeliveryInfo = new DeliveryInfo
                    {
                        CashToCollect = package.CashToCollect, StockValue = package.StockValue,
                        DeliverySlot = new DeliverySlot { StartTime = TransportStart.AddMinutes(package.SlotStartInMinutes), EndTime = TransportStart.AddMinutes(package.SlotStartInMinutes + 60) }
                    }
                }
            })
            : Results.NotFound());

        tasks.MapGet("/GetValidOpsActionsForTask", (string trackingRef, string requestingHub) =>
            Find(trackingRef) is { } package ? Results.Ok(ValidActions(store, package, requestingHub)) : Results.NotFound());

        // Each action is checked against the hub's valid actions, then changes the package and adds
        // to its history.
        void MapAction(string path, Func<Package, string, string> actionName, Action<Package, string> perform) =>
            tasks.MapPost(path, (string trackingRef, string requestingHub, string destinationHub) =>
            {
                if (Find(trackingRef) is not { } package)
                    return Results.NotFound();
                if (!ValidActions(store, package, requestingHub).Contains(actionName(package, destinationHub)))
                    return Refuse(TransportErrorCode.ActionNotValidForTask);
                perform(package, destinationHub);
                return Results.Ok(new { });
            });

        MapAction("/DelegateToDelivery", (_, _) => "DelegateToDelivery", (p, _) => Record(p, "OutForDelivery"));
        MapAction("/DelegateToReturnDelivery", (_, _) => "DelegateToReturnDelivery", (p, _) => Record(p, "OutForReturnDelivery"));
        MapAction("/SortToHub", (_, hub) => $"SortToHub {hub}", (p, hub) =>
        {
            p.CurrentHub = hub;
            Record(p, $"InTransitTo {hub}");
        });
        MapAction("/SortReturnToHub", (_, hub) => $"SortReturnToHub {hub}", (p, hub) =>
        {
            p.CurrentHub = hub;
            Record(p, $"ReturnInTransitTo {hub}");
        });
        MapAction("/MarkRescheduledAsReady", (_, _) => "MarkRescheduledAsReady", (p, _) => Record(p, "AtHub"));
        MapAction("/MarkMissing", (_, _) => "MarkMissing", (p, _) => Record(p, "Missing"));

        tasks.MapPost("/ScanPackage", (string trackingRef, string hubStr) =>
        {
            if (Find(trackingRef) is not { } package)
                return Results.NotFound();
            var action = package.ToHub == hubStr ? "Deliver To Customer"
                : package.CurrentHub == hubStr ? $"Sort To {package.ToHub}"
                : $"Receive And Sort To {package.ToHub}";
            package.CurrentHub = hubStr;
            Record(package, "AtHub");
            return Results.Ok(new PackageInfoWithStaticActionDto { Task = package.History[0], ActionToPerform = action });
        });

        tasks.MapGet("/GetTasksBoundForHub", (string requestingHub) =>
            store.Packages.Where(p => p.ToHub != requestingHub && p.CurrentHub == requestingHub)
                .Select(p => new BoundForHubDto { TrackingRef = p.TrackingRef, DestinationHub = p.ToHub }));
    }
}
