using System;
using System.Linq;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Action_;
using TFLufS5TbP0ybfeI6fbX = BioStar.Rest.Models.Event;
using vVaLbY5QTIZv2SeLtWeE = BioStar.Rest.Models.EventType;
using G5b56y5Qvsgq9tChPkau = BioStar.Rest.Models.Door;
using BjmJkD5QoxNIcijOD6NW = BioStar.Rest.Models.Device;
using QuEG4k5QH189W3vv8sMq = BioStar.Rest.Models.User;
using Torvinix.Biostar2;
using Torvinix.Biostar2.Settings.ChannelSettings;

namespace EventBridge
{
    /// <summary>
    /// Turns access-control events into raw events for the host, dropping those that fail the
    /// channel's device and door filter.
    /// </summary>
    internal class RawEventForwarder
    {
        private readonly GenerateEventDelegate _eventAction;
        private readonly EventReceivingSettings _consumerSettings;

        public RawEventForwarder(GenerateEventDelegate eventAction, EventReceivingSettings eventReceivingSettings)
        {
            _eventAction = eventAction;
            _consumerSettings = eventReceivingSettings;
        }

        /// <summary>
        /// Events rejected by the filter return without any raw event being raised.
        /// </summary>
        public void ForwardEvent(TFLufS5TbP0ybfeI6fbX a)
        {
            if (!ShouldForward(a))
            {
                return;
            }

            var empty = string.Empty;
            vVaLbY5QTIZv2SeLtWeE eventTypeId = a.EventTypeId;
            // Only the first door is copied into the raw event, even when the filter matched on a
            // later door in the list.
            G5b56y5Qvsgq9tChPkau obj = a.DoorIdList?.FirstOrDefault();
            BjmJkD5QoxNIcijOD6NW deviceId = a.DeviceId;
            QuEG4k5QH189W3vv8sMq userIdentifier = a.UserIdentifier;

            // int.Parse throws on a non-numeric event type code, and nothing here catches it.
            // Missing device, door, user or group fields become empty strings rather than null.
            var biostarRawEvent = new BiostarRawEvent
            {
                EventTypeCode = int.Parse(eventTypeId.Code),
                EventTypeNumberCode = int.Parse(eventTypeId.Code),
                EventTypeDescription = eventTypeId.Description,
                Index = a.Index,

                DeviceId = deviceId?.Id ?? empty,
                DeviceName = deviceId?.Name ?? empty,

                DoorId = obj?.Id ?? empty,
                DoorName = obj?.Name ?? empty,

                UserId = userIdentifier?.UserId ?? empty,
                UserName = userIdentifier?.Name ?? empty,

                UserGroupId = a.UserGroupIdentifier?.GroupId ?? empty,
                UserGroupName = a.UserGroupIdentifier?.GroupName ?? empty
            };

            _eventAction(biostarRawEvent, false);
        }

        private bool ShouldForward(TFLufS5TbP0ybfeI6fbX a)
        {
            // An event with neither doors nor a device can never match a filter, so it is dropped
            // even when filtering is off.
            if (a.DoorIdList == null && a.DeviceId == null)
            {
                return false;
            }

            // With filtering off, every event that carries a device or door is forwarded.
            if (!_consumerSettings.IsObjectFilteringEnabled)
            {
                return true;
            }

            // A device match is checked first. Either a monitored device or any monitored door is
            // enough to forward.
            foreach (BiostarMonitoringObject deviceMonitoring in _consumerSettings.DeviceMonitoringList)
            {
                if (deviceMonitoring.Id == a.DeviceId?.Id)
                {
                    return true;
                }
            }

            foreach (BiostarMonitoringObject doorMonitoring in _consumerSettings.DoorMonitoringList)
            {
                // The comparison against true turns a null door list into "no match" instead of an
                // exception.
                if (a.DoorIdList?.Any(eventDoor => eventDoor.Id == doorMonitoring.Id) == true)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
