/*
 * One entry in a package's transport task history, with raw fields plus read-only string
 * properties that format the address, the delivery slot and the money amounts for display.
 */
using Egg.Forms.Shared.Extensions;
using System;
using Nop.Core;
using Nop.Core.Extensions;

namespace Egg.Forms.Shared.DataModels
{
    public class TransportTaskHistoryItemDto
    {
        public string TrackingRef { get; set; }
        public string MerchantRef { get; set; }
        public AddressInfoDto AddressInfo { get; set; }
        public DateTimeOffset SlotStart { get; set; }
        public DateTimeOffset SlotEnd { get; set; }
        public decimal CashToCollect { get; set; }
        public decimal StockValue { get; set; }
        public string Weight { get; set; }
        public string Status { get; set; }
        public string MerchantHub { get; set; }


        /// <summary>
        /// A null AddressInfo yields ", \n", because null strings concatenate as empty.
        /// </summary>
        public string AddressStr => AddressInfo?.FullName + ", " + AddressInfo?.PhoneNumber + "\n" + AddressInfo?.StreetAddress;
        /// <summary>
        /// The opening parenthesis sits in the start format and the closing one in the end format,
        /// so both times end up inside a single pair of parentheses.
        /// </summary>
        public string DeliverySlotStr => SlotStart.ToBdt().ToString("ddd, dd MMM (hh:mmtt") + "-" + SlotEnd.ToBdt().ToString("hh:mmtt)");
        public string CashToCollectStr => CashToCollect.ToPriceFormattedString();
        public string StockValueStr => StockValue.ToPriceFormattedString();
    }
}
