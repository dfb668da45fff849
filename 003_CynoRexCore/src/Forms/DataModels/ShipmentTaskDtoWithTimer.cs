/*
 * Wraps a shipment task in a bindable model that adds a group colour and, for 15-minute
 * deliveries, a countdown text refreshed every second. Create converts a whole grouped collection,
 * copying each base task into a new wrapper under the same group key and ops-type key. The
 * constructor copies the base fields, resolves the colour triple, and builds a one-second timer
 * only for 15-minute deliveries. StartTimer must be called for the countdown to run, and it writes
 * the first text at once. Each Elapsed tick recomputes TimerDisplayText, whose setter raises
 * PropertyChanged via the interceptor.
 */
using Egg.Wire.Domain.Fulfillment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;

namespace CynoRex.Core.Forms.DataModels
{
    public class ShipmentTaskDtoWithTimer : ShipmentTaskDto, INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null unless the task is a 15-minute delivery; StartTimer and StopTimer test for
        /// that before touching it.
        /// </summary>
        private readonly Timer _timer;

        string _timerDisplayText;
        public string TimerDisplayText
        {
            get { return _timerDisplayText; }
            set
            {
                if (string.Equals(_timerDisplayText, value, System.StringComparison.Ordinal))
                    return;

                _timerDisplayText = value;
                OnPropertyChanged();
            }
        }

        string _shipmentGroupColorCode;
        public string ShipmentGroupColorCode
        {
            get { return _shipmentGroupColorCode; }
            set
            {
                if (string.Equals(_shipmentGroupColorCode, value, System.StringComparison.Ordinal))
                    return;

                _shipmentGroupColorCode = value;
                OnPropertyChanged();
            }
        }

        string _shipmentGroupColorDescriptor;
        public string ShipmentGroupColorDescriptor
        {
            get { return _shipmentGroupColorDescriptor; }
            set
            {
                if (string.Equals(_shipmentGroupColorDescriptor, value, System.StringComparison.Ordinal))
                    return;

                _shipmentGroupColorDescriptor = value;
                OnPropertyChanged();
            }
        }

        string _shipmentGroupColorLongDescriptor;
        public string ShipmentGroupColorLongDescriptor
        {
            get { return _shipmentGroupColorLongDescriptor; }
            set
            {
                if (string.Equals(_shipmentGroupColorLongDescriptor, value, StringComparison.Ordinal))
                    return;

                _shipmentGroupColorLongDescriptor = value;
                OnPropertyChanged();
            }
        }

        public ShipmentTaskDtoWithTimer(ShipmentTaskDto shipmentDto)
        {
            // Copies each base field into this wrapper; the colour triple that follows is assigned
            // through the three setters, so each raises its own change notification.
            ShipmentTag = shipmentDto.ShipmentTag;
            ShipmentPrefix = shipmentDto.ShipmentPrefix;
            ShipmentPostfix = shipmentDto.ShipmentPostfix;
            Address = shipmentDto.Address;
            DeliverySlot = shipmentDto.DeliverySlot;
            ShipmentId = shipmentDto.ShipmentId;
            IsCorporateOrder = shipmentDto.IsCorporateOrder;
            AssignedToEmployeeName = shipmentDto.AssignedToEmployeeName;
            LocationCounts = shipmentDto.LocationCounts;
            ShipmentThingAreas = shipmentDto.ShipmentThingAreas;
            ShipmentOpsSummary = shipmentDto.ShipmentOpsSummary;
            IsPrepared = shipmentDto.IsPrepared;
            Is15MinDelivery = shipmentDto.Is15MinDelivery;

            (ShipmentGroupColorCode, ShipmentGroupColorDescriptor, ShipmentGroupColorLongDescriptor) =
                ShipmentGroupToColorCode(shipmentDto.ShipmentGroup);

            // Other deliveries get no timer, so they never show a countdown and TimerDisplayText
            // stays null.
            if (!shipmentDto.Is15MinDelivery)
                return;

            // Interval is in milliseconds; Elapsed repeats every second once started, because
            // AutoReset defaults to true.
            _timer = new Timer(1000);
            _timer.Elapsed += OnInterval;
        }

        /// <summary>
        /// Builds new wrappers rather than reusing the input tasks; their timers are created but
        /// not started.
        /// </summary>
        public static ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDtoWithTimer>>> Create(
            ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>> input)
        {
            return new ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDtoWithTimer>>>(
                input.Select(col =>
                {
                    return new ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDtoWithTimer>>(col.Key,
                        col.Select(kv => new KeyValuePair<WarehouseOpsType, ShipmentTaskDtoWithTimer>(kv.Key, new ShipmentTaskDtoWithTimer(kv.Value))));
                }));
        }

        public static (string, string, string) ShipmentGroupToColorCode(int? shipmentGroup)
        {
            var groupColor = (ShipmentGroupColor)(byte?)shipmentGroup;
            // When the conversion yields null the shipment shows light grey with an empty short
            // name and the text No Group.
            if (groupColor == null)
                return ("#EEEEEE", "", "No Group");

            // Known groups use the short name for both the short and the long descriptor.
            return (groupColor.BackgroundColor, groupColor.ShortName, groupColor.ShortName);
        }

        public void StopTimer()
        {
            if (!Is15MinDelivery || _timer == null)
                return;
            _timer.Stop();
        }

        public void StartTimer()
        {
            if (!Is15MinDelivery || _timer == null)
                return;

            _timer.Start();
            // Writes the text immediately so the view need not wait for the first one-second tick.
            SetTimerDisplayText();
        }

        void SetTimerDisplayText()
        {
            // Deadline is six minutes after slot start for prepared shipments, four otherwise; a
            // slot starting at 10:00 that is not yet prepared counts down to 10:04.
            var deliveryTime = IsPrepared
                ? DeliverySlot.StartTime.AddMinutes(6)
                : DeliverySlot.StartTime.AddMinutes(4);

            // Positive while time remains; for example 125 seconds left gives 2 whole minutes,
            // truncated from TotalMinutes, and seconds padded to two digits, so the text reads
            // 2:05.
            var timeDifference = deliveryTime - DateTimeOffset.Now;
            // Overdue time takes a minus sign and is shown by its duration, so 90 seconds late shows
            // "-1:30" and 30 seconds late "-0:30".
            TimerDisplayText = $"{(timeDifference < TimeSpan.Zero ? "-" : "")}{(int)timeDifference.Duration().TotalMinutes}:{timeDifference.Duration().Seconds.ToString("D2")}";
        }

        void OnInterval(object source, ElapsedEventArgs e)
        {
            SetTimerDisplayText();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedNotificationInterceptor.Intercept(this, () => RaisePropertyChanged(propertyName), propertyName);
        }
    }
}
