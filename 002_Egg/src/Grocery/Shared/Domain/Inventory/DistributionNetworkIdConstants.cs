/*
 * Fixed integer ids for the grocery and pharmacy distribution networks.
 */
namespace Egg.Grocery.Shared.Domain.Inventory
{
    public static class DistributionNetworkIdConstants
    {
        public const int GroceryNetwork = 1;
        public const int PharmacyNetwork = 2;
    }
}
