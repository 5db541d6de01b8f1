/*
 * Decides whether an incoming event passes the object-name filter. When filtering is off every
 * event passes. Otherwise the event's Name must equal one of the configured device names, using an
 * ordinal comparison that ignores case, so an empty DeviceNames list rejects every event.
 */
using System;
using Lanviza.Lanviza.Jsons;
using Lanviza.Settings.ChannelSpecificSettings;

namespace FtpFileSync
{
    public class ObjectNameEventFilter
    {
        private readonly LanvizaEventReceivingSettings
            settings;

        public ObjectNameEventFilter(LanvizaEventReceivingSettings settings)
        {
            this.settings = settings;
        }

        public bool IsEventAccepted(LanvizaEventDto eventDto)
        {
            if (!settings.IsFilteringByObjects)
                return true;
            string objectName = eventDto.Name;
            foreach (string deviceName in settings.DeviceNames)
                if (string.Equals(deviceName, objectName, StringComparison.OrdinalIgnoreCase))
                    return true;

            return false;
        }
    }
}
