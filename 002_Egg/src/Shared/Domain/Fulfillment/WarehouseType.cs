/*
 * Byte-backed warehouse kinds numbered 1 to 6; only Dispatch has a Display attribute giving it a
 * label.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Shared.Domain.Fulfillment
{
    public enum WarehouseType : byte
    {
        [Display(Name="Dispatch Warehouse")]
        Dispatch = 1,
        NonPerishableSourcing = 2,
        PerishableSourcing = 3,
        Export = 4,
        Pot = 5,
        Transit = 6
    }
}
