/*
 * Three byte-backed warehouse dispatcher states, numbered one to three.
 */
namespace Egg.Shared.Domain.Fulfillment
{
    public enum WarehouseDispatcherStatus : byte
    {
        NotEnabled = 1,
        NotAcceptingShipments = 2,
        AcceptingShipments = 3
    }
}
