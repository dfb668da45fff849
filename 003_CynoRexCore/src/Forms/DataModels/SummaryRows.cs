using Egg.Forms.Shared.DataModels;
using Egg.Shared.Domain.Inventory;

namespace CynoRex.Core.Forms.DataModels
{
    /// <summary>
    /// A market purchase category and how many products wait in it.
    /// </summary>
    public class MarketPurchaseCategoryDto
    {
        public string Category { get; set; }
        public int ProductCount { get; set; }
        public MarketPurchaseOpsType MarketPurchaseOpsType { get; set; }
    }

    /// <summary>
    /// A category of returns (the return-zone state its things are in) and how many shipments it
    /// holds.
    /// </summary>
    public class ReturnCategoryDto
    {
        public string Category { get; set; }
        public int ShipmentCount { get; set; }
        public ThingState ThingState { get; set; }
    }
}
