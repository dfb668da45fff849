/*
 * Audit task filter by perishability; the default zero matches neither member.
 */
namespace Egg.Grocery.Shared.Inventory
{
    public enum ShelfAuditTaskFilterType
    {
        Perishable  = 1,
        NonPerishable = 2
    }
}
