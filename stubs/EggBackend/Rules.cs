// Part of the backend stand-in (see Program.cs): which actions a thing in a state takes, and what
// each does to it. One table, read by every endpoint that offers or performs an action.
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;

namespace EggBackend;

public static class Rules
{
    private const ThingState Picking = ThingState.HeldInShelfForLocal | ThingState.HeldInImportOverflowZone | ThingState.InIntraDispatchReceiveZone;

    /// <summary>
    /// The actions offered on things in a state.
    /// </summary>
    public static List<ThingAction> ActionsFor(ThingState state) => state switch
    {
        _ when state.HasAnyOverlap(Picking) => new()
        {
            ThingAction.PickedByStaff, ThingAction.ReportedMissingByStaff, ThingAction.ReportedDamagedByStaff, ThingAction.SentToDispatcher
        },
        ThingState.BanishedFromBasket => new() { ThingAction.ShelvedByStaff, ThingAction.ReportedDamagedByStaff },
        _ => new()
    };

    /// <summary>
    /// Performs an action on a thing; the args are the action's arguments as the app sent them
    /// (a shelf's name for ShelvedByStaff).
    /// </summary>
    public static void Apply(ThingAction action, Thing thing, string[] args)
    {
        switch (action)
        {
            case ThingAction.PickedByStaff:
            case ThingAction.SentToDispatcher:
                thing.State = ThingState.InBasket;
                break;
            case ThingAction.ShelvedByStaff:
                thing.State = ThingState.HeldInShelf;
                thing.ShipmentId = null;
                if (args.Length > 0 && !string.IsNullOrEmpty(args[0]))
                    thing.Location = args[0];
                break;
            case ThingAction.ReportedMissingByStaff:
            case ThingAction.ReportedDamagedByStaff:
            case ThingAction.ReportedExpiredByStaff:
                thing.Removed = true;
                break;
        }
        thing.LockedByUserId = null;
        thing.Version++;
    }

    /// <summary>
    /// The store's things grouped as the app shows them: one group a product and place.
    /// </summary>
    public static List<HomogeneousThingsDto> Homogeneous(Store store, IEnumerable<Thing> things, Func<Thing, Dictionary<string, string>> info) =>
        things.GroupBy(t => (t.ProductVariantId, t.Location, t.State))
            .Select(g => new HomogeneousThingsDto
            {
                Things = g.Select(t => new ThingDto { ThingId = t.ThingId, Version = t.Version }).ToList(),
                ProductVariant = store.Product(g.Key.ProductVariantId),
                ThingState = g.Key.State,
                Location = g.Key.Location,
                Room = g.First().Room,
                Floor = g.First().Floor,
                AvailableActions = ActionsFor(g.Key.State),
                ActionArgOptions = ShelfOptions(store, g.First()),
                InfoDictionary = info(g.First())
            })
            .OrderBy(h => h.Location)
            .ToList();

    /// <summary>
    /// The shelves a thing may be shelved on: "name|room|floor|zone|free places".
    /// </summary>
    private static IDictionary<ThingAction, IEnumerable<string>> ShelfOptions(Store store, Thing thing)
    {
        var product = store.Product(thing.ProductVariantId);
        var shelves = store.Shelves
            .Where(s => s.WarehouseId == thing.WarehouseId && s.StoreLocationType == product.StoreLocationType)
            .Select(s => $"{s.Name}|{s.Room}|{s.Floor}|{s.Zone}|{s.Capacity - store.Things.Count(t => !t.Removed && t.Location == s.Name && t.WarehouseId == s.WarehouseId)}")
            .ToList();
        return new Dictionary<ThingAction, IEnumerable<string>> { [ThingAction.ShelvedByStaff] = shelves };
    }
}
