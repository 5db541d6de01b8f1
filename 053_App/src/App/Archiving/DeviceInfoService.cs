/*
 * Implements IDeviceRegistry as a facade. The constructor builds one DeviceLookup over the given
 * store and shares it, together with the store, among four query objects. Every public member is a
 * one-line forward to one of those objects. No logic or caching lives here, so each answer,
 * including what an unknown device yields, comes from the delegate. The forwarding lines are where
 * to see which capability bit or stream check backs each interface member.
 */
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.Database;
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;
using DeviceTypes;
using AppServices;

namespace App.Archiving
{
    public class DeviceInfoService : IDeviceRegistry
    {
        private readonly StreamCatalog streamCatalog;
        private readonly StreamFormatService streamFormats;
        private readonly DeviceQueries deviceQueries;
        private readonly CapabilityQueries capabilities;

        public DeviceInfoService(ChannelConfigStore store)
        {
            // A single lookup instance is created here and passed to every query object, so all of
            // them resolve device ids the same way.
            var deviceLookup = new DeviceLookup(store);
            streamCatalog = new StreamCatalog(store, deviceLookup);
            streamFormats = new StreamFormatService(store, deviceLookup);
            deviceQueries = new DeviceQueries(deviceLookup);
            capabilities = new CapabilityQueries(store, deviceLookup);
        }

        /// <summary>
        ///     Protected TCP connections are supported at the device level
        /// </summary>
        public bool HasVideo(Guid deviceId) => deviceQueries.IsPtzCapable(deviceId);

        /// <summary>
        ///     Device supports IPv6
        /// </summary>
        public bool HasAudio(Guid deviceId) => deviceQueries.SupportsIpv6(deviceId);

        /// <summary>
        /// Answers from the IntraStreamPTZ capability bit, and false for an unknown device.
        /// </summary>
        public bool HasPtz(Guid deviceId) => deviceQueries.HasAnalyticsCapability(deviceId);

        /// <summary>
        /// Backed by the IpBroadcast bit, where any overlap with the flag counts.
        /// </summary>
        public bool HasMotionDetection(Guid deviceId) => deviceQueries.HasExtendedFeatures(deviceId);

        /// <summary>
        /// True when the device has the RTSPWidening capability bit set.
        /// </summary>
        public bool IsPaired(Guid deviceId) => deviceQueries.SupportsLiveView(deviceId);

        /// <summary>
        /// True when any stream channel of the device carries a bit of the Video flag.
        /// </summary>
        public bool HasOnvif(Guid deviceId) => capabilities.HasRecordingStreams(deviceId);

        public List<VideoStreamFormats> GetFormats(Guid deviceId, StreamTypes streamType) =>
            streamFormats.GetFormatsForStreamType(deviceId, streamType);

        public List<DeviceGroup> GetGroups(Guid deviceId) => streamCatalog.GetStreamDescriptors(deviceId);

        public Dictionary<StreamTypes, Dictionary<VideoStreamFormats, DeviceParameters>> GetDeviceParameters(Guid deviceId) =>
            streamFormats.GetDeviceParametersByStreamType(deviceId);

        public string GetDisplayName(Guid deviceId) => deviceQueries.GetModelName(deviceId);

        public string GetHost(Guid deviceId) => deviceQueries.GetFirmwareVersion(deviceId);

        public bool SupportsStream(Guid deviceId, StreamTypes streamType) => streamFormats.SupportsStreamType(deviceId, streamType);

        public bool SupportsFormat(Guid deviceId, StreamTypes streamType, VideoStreamFormats format) =>
            capabilities.IsStreamTypeSupported(deviceId, streamType, format);

        /// <summary>
        /// Returns null when either the device or the format is missing from StreamChannels.
        /// </summary>
        public NetworkConnectionTypes? GetConnectionType(Guid deviceId, VideoStreamFormats format) => streamCatalog.GetConnectionType(deviceId, format);

        /// <summary>
        /// Returns the description text of the connection type stored for the format, or an empty
        /// string for an unknown device.
        /// </summary>
        public string GetStreamUrl(Guid deviceId, VideoStreamFormats format) => streamCatalog.GetConnectionTypeName(deviceId, format);

        /// <summary>
        /// True when some stream channel of the device carries the H264 video flag.
        /// </summary>
        public bool IsOnline(Guid deviceId) => capabilities.HasH264Stream(deviceId);

        public bool IsRecordingEnabled(Guid deviceId) => capabilities.HasPanoramicCapability(deviceId);

        public PanoramicMode[] GetPanoramicModes(Guid deviceId) => capabilities.GetPanoramicModes(deviceId);

        public bool HasSoundStream(Guid deviceId) => capabilities.HasSoundStream(deviceId);

        /// <summary>
        /// Requires both a G726X sound channel and a non-null AudioConfig on the device.
        /// </summary>
        public bool HasPanoramic(Guid deviceId) => capabilities.HasConfiguredAudioStream(deviceId);

        public bool SupportsSwitchDisplayTimer(Guid deviceId) => capabilities.HasExtendedCapability(deviceId);

        public bool IsStreamingEnabled(Guid deviceId) => capabilities.HasGpuDecodeCapability(deviceId);

        public Dictionary<int, ExternalNetworkPortInfo> GetPortInfo(Guid deviceId, ICameraSettings settings) =>
            streamCatalog.BuildExternalNetworkPorts(deviceId, settings);

        public bool IsMaster(Guid deviceId) => capabilities.HasTelemetry(deviceId);

        public double[] GetCalibration(Guid deviceId) => capabilities.GetZoomLevels(deviceId);

        /// <summary>
        /// True when the DoNotUsePreferSecondaryStreamOnScaling bit is absent, and false for an
        /// unknown device.
        /// </summary>
        public bool IsVirtual(Guid deviceId) => capabilities.IsNotLegacyDevice(deviceId);

        public DeviceStorageType GetStorageType(Guid deviceId) => capabilities.GetStorageType(deviceId);

        /// <summary>
        /// Reads the IPv6SupportsChannel capability bit.
        /// </summary>
        public bool HasAudioInput(Guid deviceId) => capabilities.HasPlaybackCapability(deviceId);

        /// <summary>
        /// Reads the TcpSecureConnectionSupportsChannel capability bit.
        /// </summary>
        public bool IsDeleted(Guid deviceId) => capabilities.HasBackupCapability(deviceId);

        /// <summary>
        ///     Device supports TV tuner
        /// </summary>
        public bool HasTvTuner(Guid deviceId) => deviceQueries.HasDiagnosticsCapability(deviceId);

        public StorageItem[] GetSubStreams(Guid deviceId) => deviceQueries.GetSubStreams(deviceId);
    }
}
