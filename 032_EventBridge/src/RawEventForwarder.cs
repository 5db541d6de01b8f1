/*
 * Filters incoming Biostar events and turns each one that passes into a BiostarRawEvent, which is
 * raised through the supplied GenerateEventDelegate. ShouldForward applies the channel's
 * EventReceivingSettings. ForwardEvent then flattens the event's type, first door, device, user
 * and user group into plain fields, using empty strings where any of these is missing.
 */
using System;
using System.Linq;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Action_;
using Event = BioStar.Rest.Models.Event;
using EventType = BioStar.Rest.Models.EventType;
using Door = BioStar.Rest.Models.Door;
using Device = BioStar.Rest.Models.Device;
using User = BioStar.Rest.Models.User;
using Torvinix.Biostar2;
using Torvinix.Biostar2.Settings.ChannelSettings;

namespace EventBridge
{
    internal class RawEventForwarder
    {
        private readonly GenerateEventDelegate _eventAction;
        private readonly EventReceivingSettings _consumerSettings;

        public RawEventForwarder(GenerateEventDelegate eventAction, EventReceivingSettings eventReceivingSettings)
        {
            _eventAction = eventAction;
            _consumerSettings = eventReceivingSettings;
        }

        public void ForwardEvent(Event biostarEvent)
        {
            if (!ShouldForward(biostarEvent))
            {
                return;
            }

            var empty = string.Empty;
            EventType eventType = biostarEvent.EventTypeId;
            // Only the first door is carried over, and a null or empty list leaves DoorId and
            // DoorName empty.
            Door door = biostarEvent.DoorIdList?.FirstOrDefault();
            Device device = biostarEvent.DeviceId;
            User userIdentifier = biostarEvent.UserIdentifier;

            // Both code fields get the same parsed Code. Code must therefore be an integer string
            // such as "42"; otherwise int.Parse throws FormatException and nothing is raised.
            var biostarRawEvent = new BiostarRawEvent
            {
                EventTypeCode = int.Parse(eventType.Code),
                EventTypeNumberCode = int.Parse(eventType.Code),
                EventTypeDescription = eventType.Description,
                Index = biostarEvent.Index,

                DeviceId = device?.Id ?? empty,
                DeviceName = device?.Name ?? empty,

                DoorId = door?.Id ?? empty,
                DoorName = door?.Name ?? empty,

                UserId = userIdentifier?.UserId ?? empty,
                UserName = userIdentifier?.Name ?? empty,

                UserGroupId = biostarEvent.UserGroupIdentifier?.GroupId ?? empty,
                UserGroupName = biostarEvent.UserGroupIdentifier?.GroupName ?? empty
            };

            _eventAction(biostarRawEvent, false);
        }

        /// <summary>
        /// With filtering on and a device list holding Id "7", an event from device "7" passes in
        /// the first loop. An event from device "8" passes only if one of its doors matches a door
        /// entry.
        /// </summary>
        private bool ShouldForward(Event biostarEvent)
        {
            // A non-null but empty door list still counts as present here.
            if (biostarEvent.DoorIdList == null && biostarEvent.DeviceId == null)
            {
                return false;
            }

            // With filtering off, the monitoring lists are never read.
            if (!_consumerSettings.IsObjectFilteringEnabled)
            {
                return true;
            }

            foreach (BiostarMonitoringObject deviceMonitoring in _consumerSettings.DeviceMonitoringList)
            {
                if (deviceMonitoring.Id == biostarEvent.DeviceId?.Id)
                {
                    return true;
                }
            }

            foreach (BiostarMonitoringObject doorMonitoring in _consumerSettings.DoorMonitoringList)
            {
                if (biostarEvent.DoorIdList?.Any(eventDoor => eventDoor.Id == doorMonitoring.Id) == true)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
