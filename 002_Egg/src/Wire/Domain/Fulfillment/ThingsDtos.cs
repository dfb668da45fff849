using System.Collections.Generic;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Catalog;

namespace Egg.Wire.Domain.Fulfillment
{
    /// <summary>
    /// One thing (a single unit of a product) and the version of its record, which the server
    /// checks when an action is reported on it.
    /// </summary>
    public class ThingDto
    {
        public int ThingId { get; set; }
        public int Version { get; set; }
    }

    public class ThingWithWarehouseIdDto : ThingDto
    {
        public int WarehouseId { get; set; }
    }

    /// <summary>
    /// Things of one product at one place, with the actions the user may report on them and the
    /// arguments each action takes.
    /// </summary>
    public class HomogeneousThingsDto
    {
        public List<ThingDto> Things { get; set; } = new List<ThingDto>();
        public ProductVariantDto ProductVariant { get; set; }
        public ThingState ThingState { get; set; }
        public string Location { get; set; }
        public string Room { get; set; }
        public string Floor { get; set; }
        public List<ThingAction> AvailableActions { get; set; } = new List<ThingAction>();

        /// <summary>
        /// Argument options by action; a shelf option reads "location|room|floor|zone|quantity".
        /// </summary>
        public IDictionary<ThingAction, IEnumerable<string>> ActionArgOptions { get; set; } =
            new Dictionary<ThingAction, IEnumerable<string>>();

        public IDictionary<string, string> InfoDictionary { get; set; } = new Dictionary<string, string>();
        public decimal? MarketPurchaseMinPrice { get; set; }
        public int CartonSize { get; set; }
        public int NumberOfCartons { get; set; }
        public int NumberOfThingsInCarton { get; set; }
        public int NumberOfLooseThings { get; set; }
    }

    /// <summary>
    /// An action reported on things at a warehouse, with the action's arguments.
    /// </summary>
    public class WarehouseOpsActionDto
    {
        public List<ThingDto> Things { get; set; }
        public ThingAction Action { get; set; }
        public int CurrentWarehouseId { get; set; }
        public object[] ActionArgs { get; set; }
    }

    /// <summary>
    /// Things cross-docked at one warehouse for another.
    /// </summary>
    public class CrossDockedThingsDto
    {
        public List<ThingDto> Things { get; set; }
        public int CrossDockedAtWarehouseId { get; set; }
        public int CrossDockReceivingWarehouseId { get; set; }
    }

    /// <summary>
    /// Things sorted to the warehouses they are bound for, each carrying its warehouse.
    /// </summary>
    public class SortingOpsActionDto
    {
        public List<ThingWithWarehouseIdDto> Things { get; set; }
    }
}
