/*
 * Serves the stream descriptor groups and per-format connection data stored for a device, and
 * builds its external port map. BuildExternalNetworkPorts starts from defaults derived from the
 * descriptors and lets the caller's settings override or extend them. It does so only for devices
 * with the ConfigurablePortMapping capability; every other device gets an empty map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;
using Utilities;
using DeviceTypes;
using AppServices;

namespace App.Archiving
{
    internal class StreamCatalog
    {
        private readonly ChannelConfigStore store;
        private readonly DeviceLookup deviceLookup;

        public StreamCatalog(ChannelConfigStore store, DeviceLookup deviceLookup)
        {
            this.store = store;
            this.deviceLookup = deviceLookup;
        }

        public List<DeviceGroup> GetStreamDescriptors(Guid deviceId)
        {
            if (deviceLookup.GetDevice(deviceId) == null)
                return new List<DeviceGroup>();

            return store.DeviceEntries[deviceId].Groups;
        }

        public Dictionary<int, ExternalNetworkPortInfo> BuildExternalNetworkPorts(Guid deviceId, ICameraSettings settings)
        {
            if (SupportsPortMapping(deviceId))
            {
                // ToDictionary throws if two descriptors share a port key, so GetPortKey must be
                // unique within a device's groups. Each key starts as its default port paired with
                // false.
                var ports = GetStreamDescriptors(deviceId).ToDictionary(
                    descriptor => descriptor.GetPortKey(),
                    descriptor => new ExternalNetworkPortInfo(descriptor.GetDefaultPort(), false)
                );

                // Entries from settings win: an existing key is overwritten and a new key is
                // added. For example, defaults {1, 2} plus settings {2, 5} give keys {1, 2, 5},
                // with 2 taken from settings.
                if (settings.PortInfos != null)
                    foreach (var kvp in settings.PortInfos)
                        if (ports.ContainsKey(kvp.Key))
                            ports[kvp.Key] = kvp.Value;
                        else
                            ports.Add(kvp.Key, kvp.Value);

                return ports;
            }
            else
            {
                return new Dictionary<int, ExternalNetworkPortInfo>();
            }
        }

        private bool SupportsPortMapping(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_ConfigurablePortMapping);
        }

        public NetworkConnectionTypes? GetConnectionType(Guid deviceId, Gardalor.Config.VideoStreamFormats format)
        {
            // Unlike the other lookups here, this one checks both dictionary levels and returns
            // null instead of indexing a missing device or format.
            if (store.StreamChannels.ContainsKey(deviceId) && store.StreamChannels[deviceId].ContainsKey(format))
                return store.StreamChannels[deviceId][format].ConnectionType;
            return null;
        }

        public string GetConnectionTypeName(Guid deviceId, Gardalor.Config.VideoStreamFormats format)
        {
            if (deviceLookup.GetDevice(deviceId) == null)
                return string.Empty;

            return EnumNames.GetDescription(store.StreamChannels[deviceId][format].ConnectionType);
        }
    }
}
