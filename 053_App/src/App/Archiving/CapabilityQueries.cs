/*
 * Answers per-device capability and stream questions from two sources: the device record that
 * DeviceLookup returns (capability flags, zoom levels, storage type, audio configuration, model
 * key) and the per-format channel entries in ChannelConfigStore.StreamChannels. Nearly every query
 * resolves the device first and answers false or an empty array when the lookup returns null;
 * GetStorageType has no such guard. Stream queries scan channel StreamTypeFlags, and capability
 * queries test bits of dev.Capabilities. The class holds only the two injected references, so
 * calls need no particular order.
 */
using System;
using Gardalor;
using Gardalor.Compatibility;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;
using Utilities;
using DeviceTypes;
using AppServices;

namespace App.Archiving
{
    internal class CapabilityQueries
    {
        private readonly ChannelConfigStore store;
        private readonly DeviceLookup deviceLookup;

        public CapabilityQueries(ChannelConfigStore store, DeviceLookup deviceLookup)
        {
            this.store = store;
            this.deviceLookup = deviceLookup;
        }

        public bool HasRecordingStreams(Guid deviceId)
        {
            // The device check comes first. For a found device, the StreamChannels entry for
            // deviceId is indexed without a ContainsKey test, so that entry is expected to exist.
            if (deviceLookup.GetDevice(deviceId) == null)
                return false;

            // Any bit shared with Video counts, and the first matching channel among the formats
            // ends the loop with true.
            foreach (DeviceTypes.ChannelInfo channel in store.StreamChannels[deviceId].Values)
                if ((channel.StreamInfo.StreamTypeFlags & ChannelStreamTypes.Video) != 0)
                    return true;

            return false;
        }

        public bool IsStreamTypeSupported(Guid deviceId, StreamTypes streamType, Gardalor.Config.VideoStreamFormats format)
        {
            if (deviceLookup.GetDevice(deviceId) == null)
                return false;

            var soundType = streamType.ToSoundChannelStreamType();
            return (store.StreamChannels[deviceId][format].StreamInfo.StreamTypeFlags & soundType) != 0;
        }

        public bool HasH264Stream(Guid deviceId)
        {
            if (deviceLookup.GetDevice(deviceId) == null)
                return false;

            foreach (var channel in store.StreamChannels[deviceId].Values)
                if ((channel.StreamInfo.StreamTypeFlags & ChannelStreamTypes.Video_H264) != 0)
                    return true;

            return false;
        }

        public bool HasPanoramicCapability(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return (dev.Capabilities & DevType_Capabilities.DevType_Capabilities_AppendableStreamTypes) != 0;
        }

        public PanoramicMode[] GetPanoramicModes(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return new PanoramicMode[0];

            // A found device whose ModelKey has no entry gets whatever the failed TryGetValue
            // leaves in modes. For a standard dictionary that is null, not the empty array given
            // for an unknown device.
            store.PanoramicModes.TryGetValue(dev.ModelKey, out var modes);
            return modes;
        }

        public bool HasSoundStream(Guid deviceId)
        {
            if (deviceLookup.GetDevice(deviceId) == null)
                return false;

            foreach (DeviceTypes.ChannelInfo channel in store.StreamChannels[deviceId].Values)
                if (channel.StreamInfo.StreamTypeFlags.IsSound())
                    return true;

            return false;
        }

        public bool HasConfiguredAudioStream(Guid deviceId)
        {
            var hasAudio = false;

            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            // The loop never stops early; it only sets hasAudio, so the result does not depend on
            // which channel carries Sound_G726X.
            foreach (DeviceTypes.ChannelInfo channel in store.StreamChannels[deviceId].Values)
                if ((channel.StreamInfo.StreamTypeFlags & ChannelStreamTypes.Sound_G726X) != 0)
                    hasAudio = true;

            // The stream flag alone is not enough. A G726X channel with a null AudioConfig gives
            // true &= false, which is false. With no such channel, false stays false whatever the
            // config.
            hasAudio &= dev.AudioConfig != null;

            return hasAudio;
        }

        public bool HasExtendedCapability(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            DevType_Capabilities capabilities = dev.Capabilities;
            // HasFlag is true only when every bit of the given flag is set, unlike the & != 0
            // tests in this class, which accept any shared bit.
            return capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_SwitchDisplayTimerSupport);
        }

        public bool HasGpuDecodeCapability(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return (dev.Capabilities & DevType_Capabilities.DevType_Capabilities_Streaming) != 0;
        }

        public bool HasTelemetry(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_Telemetry);
        }

        public double[] GetZoomLevels(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return new double[0];

            return dev.ZoomLevels;
        }

        public bool IsNotLegacyDevice(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            // This negates the flag test, but an unknown device still yields false from the guard
            // above, not true.
            return !dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_DoNotUsePreferSecondaryStreamOnScaling);
        }

        public DeviceStorageType GetStorageType(Guid deviceId)
        {
            // There is no null guard here: deviceId must resolve through the lookup, because the
            // record is dereferenced directly.
            return deviceLookup.GetDevice(deviceId).StorageType;
        }

        public bool HasPlaybackCapability(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_IPv6SupportsChannel);
        }

        public bool HasBackupCapability(Guid deviceId)
        {
            var dev = deviceLookup.GetDevice(deviceId);
            if (dev == null)
                return false;

            return dev.Capabilities.HasFlag(DevType_Capabilities.DevType_Capabilities_TcpSecureConnectionSupportsChannel);
        }
    }
}
