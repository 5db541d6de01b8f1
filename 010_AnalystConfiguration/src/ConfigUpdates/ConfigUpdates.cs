using AnalystConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;
using AppEnvironment;
using Gardalor;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace ConfigUpdates
{
    /// <summary>
    /// The device catalogue as the REST configuration reads it.
    /// </summary>
    public interface IConfigStorage : DeviceCapabilities
    {
    }

    /// <summary>
    /// Answers the device questions from the models the event registry knows; an unknown model supports nothing.
    /// </summary>
    [Serializable]

    public class ConfigStorageAdapter : IConfigStorage
    {
        private readonly EventRegistry _registry;

        public ConfigStorageAdapter(EventRegistry registry)
        {
            _registry = registry;
        }

        private DeviceModelInfo Model(Guid id)
        {
            DeviceModelInfo info;
            return _registry.DeviceModels.TryGetValue(id, out info) ? info : null;
        }

        private bool Has(Guid id, Func<DeviceModelInfo, bool> feature)
        {
            var info = Model(id);
            return info != null && feature(info);
        }

        public bool IsDeviceArchiveSupported(Guid devTypeId) => Has(devTypeId, m => m.DeviceArchive);
        public string GetDevTypeName(Guid devTypeId) => Model(devTypeId)?.Name;
        public bool IsDevTypeSupportStreamType(Guid devTypeId, StreamTypes streamType) => Has(devTypeId, m => m.Streams.Contains(streamType));

        public List<VideoStreamFormats> GetSupportedVideoFormats(Guid devTypeId, StreamTypes streamType)
        {
            var info = Model(devTypeId);
            List<VideoStreamFormats> formats;
            return info != null && info.VideoFormats.TryGetValue(streamType, out formats) ? new List<VideoStreamFormats>(formats) : new List<VideoStreamFormats>();
        }

        public bool IsSoundSupported(Guid devTypeId) => Has(devTypeId, m => m.SoundReceiving);
        public bool IsTransmitSoundSupported(Guid devTypeId) => Has(devTypeId, m => m.SoundTransmit);
        public bool IsIOSupported(Guid devTypeId) => Has(devTypeId, m => m.Io);
        public bool IsPTZSupported(Guid devTypeId) => Has(devTypeId, m => m.Ptz);

        /// <summary>The model's ports by port number.</summary>
        public Dictionary<int, ExternalNetworkPortInfo> GetExternalNetworkPortInfo(Guid devTypeId, ChannelPortContext channelPorts)
        {
            var ports = GetPortListFromModel(devTypeId) ?? new List<DevicePortDescriptor>();
            return ports.GroupBy(p => p.Id).ToDictionary(g => g.Key, g => new ExternalNetworkPortInfo(g.Key, g.First().IsExternallyDefined));
        }

        public bool IsSecureConnectionSupported(Guid devTypeId) => Has(devTypeId, m => m.SecureConnection);
        public bool IsMultiChannelServerSupported(Guid devTypeId) => Has(devTypeId, m => m.MultiChannelServer);
        public bool IsChannelNumberSupported(Guid devTypeId) => Has(devTypeId, m => m.ChannelNumber);
        public bool RTSPModelSupportsStream(Guid model, StreamTypes streamType) => IsDevTypeSupportStreamType(model, streamType);
        public bool RTSPModelSupportsMultiChannelServer(Guid model) => IsMultiChannelServerSupported(model);
        public bool RTSPModelSupportsDeviceArchive(Guid model) => IsDeviceArchiveSupported(model);
        public bool RTSPModelSupportsPTZ(Guid model) => IsPTZSupported(model);
        public bool RTSPModelSupportsSoundReceiving(Guid model) => IsSoundSupported(model);
        public bool RTSPModelSupportsSoundTransmit(Guid model) => IsTransmitSoundSupported(model);
        public bool RTSPModelSupportsIoProcessingEnabled(Guid model) => Has(model, m => m.IoProcessingEnabled);
        public List<VideoStreamFormats> RTSPModelSupportsVideoStreamFormats(Guid model, StreamTypes streamType) => GetSupportedVideoFormats(model, streamType);
        public List<DevicePortDescriptor> GetPortListFromModel(Guid modelId) => Model(modelId)?.Ports;
    }
}
