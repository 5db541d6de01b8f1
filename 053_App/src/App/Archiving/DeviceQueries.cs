/*
 * Answers device-level questions from the DeviceInfo record that DeviceLookup returns. Capability
 * checks test bits of Capabilities, and the string and array queries return fields of the record.
 * A device the lookup cannot find gives false, an empty string or an empty array, so an unknown id
 * never produces a null result from these methods.
 */
using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices.Registration;
using DeviceTypes;
using AppServices;

namespace App.Archiving
{
    internal class DeviceQueries
    {
        private readonly DeviceLookup deviceLookup;

        public DeviceQueries(DeviceLookup deviceLookup)
        {
            this.deviceLookup = deviceLookup;
        }

        public bool IsPtzCapable(Guid deviceId)
        {
            DeviceInfo dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            // Both the TcpSecureConnection and Telemetry bits must be set, and HasFlag also
            // demands every bit of each flag, so a device with only one of them gives false.
            return dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_TcpSecureConnection) &&
                   dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_Telemetry);
        }

        public bool SupportsIpv6(Guid deviceId)
        {
            DeviceInfo dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_IPv6Supports);
        }

        public bool HasAnalyticsCapability(Guid deviceId)
        {
            DeviceInfo dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_IntraStreamPTZ);
        }

        public bool HasExtendedFeatures(Guid deviceId)
        {
            DeviceInfo dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            // Uses & != 0, so any bit shared with IpBroadcast is enough, a looser test than the
            // HasFlag checks around it.
            return (dev.Capabilities & DevType_Capabilities.DevType_Capabilities_IpBroadcast) != 0;
        }

        public bool SupportsLiveView(Guid deviceId)
        {
            DeviceInfo dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_RTSPWidening);
        }

        public string GetModelName(Guid deviceId)
        {
            DeviceInfo dev = deviceLookup.GetDevice(deviceId);
            // An unknown device yields an empty string, not null.
            if (dev == null)
                return string.Empty;

            return dev.ModelName;
        }

        public string GetFirmwareVersion(Guid deviceId)
        {
            DeviceInfo dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return string.Empty;

            return dev.FirmwareVersion;
        }

        public bool HasDiagnosticsCapability(Guid deviceId)
        {
            DeviceInfo dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_TVTuner);
        }

        public StorageItem[] GetSubStreams(Guid deviceId)
        {
            DeviceInfo dev = deviceLookup.GetDevice(deviceId);
            // The null-conditional covers both an unknown device and a found device with no
            // SubStreams, and maps each to the shared empty array.
            if (dev?.SubStreams == null)
                return Array.Empty<StorageItem>();

            return dev.SubStreams;
        }
    }
}
