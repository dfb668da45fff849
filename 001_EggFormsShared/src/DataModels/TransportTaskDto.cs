/*
 * Data shapes for a transport task as returned by the task lookup request. A task holds hub info
 * and a third-party delivery task. That delivery task carries the destination hub and delivery
 * info, which holds cash to collect, stock value and a delivery slot. Address info, with its
 * delivery area, is a separate shape that task history items embed.
 */
namespace Egg.Forms.Shared.DataModels
{
    using System;

    public class AddressInfoDto
    {
        public string FullName { get; set; }
        public string StreetAddress { get; set; }
        public string PhoneNumber { get; set; }
        public DeliveryAreaDto DeliveryArea { get; set; }
        public string CustomerHub { get; set; }
    }

    public class DeliveryAreaDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class TransportTaskDto
    {
        public Info Info { get; set; }
        public ThirdPartyDeliveryTask ThirdPartyDeliveryTask { get; set; }
    }

    public class Info
    {
        public string ManagingHub { get; set; }
        public string MerchantHub { get; set; }
    }

    public class ThirdPartyDeliveryTask
    {
        public string ToHub { get; set; }
        public DeliveryInfo DeliveryInfo { get; set; }
    }

    public class DeliveryInfo
    {
        public decimal CashToCollect { get; set; }
        public decimal StockValue { get; set; }
        public DeliverySlot DeliverySlot { get; set; }
    }

    public class DeliverySlot
    {
        /// <summary>
        /// Slot times are DateTimeOffset, so each keeps its own offset alongside the instant.
        /// </summary>
        public DateTimeOffset StartTime { get; set; }
        public DateTimeOffset EndTime { get; set; }
    }
}
