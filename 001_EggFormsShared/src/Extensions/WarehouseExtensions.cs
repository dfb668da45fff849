/*
 * Derives hub identifiers from a warehouse's display name.
 */
namespace Egg.Forms.Shared.Extensions
{
    using System;
    using Egg.Shared.Domain.Fulfillment;

    public static class WarehouseExtensions
    {
        public static string GetHubName(this WarehouseDtoForWhOps warehouse)
        {
            // "Sorting Hub" becomes "SortingHub", the form that transport requests send as the hub
            // query parameter.
            return warehouse.Name.Replace(" ", "");
        }

        public static bool IsASortingHub(this WarehouseDtoForWhOps warehouse)
        {
            return warehouse.Name.StartsWith("Sorting Hub");
        }
    }
}
