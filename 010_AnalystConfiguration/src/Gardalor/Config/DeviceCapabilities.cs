using System;
using System.Collections.Generic;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Config
{
    /// <summary>
    /// What the camera models support, as the REST layer checks it before it takes channel settings.
    /// </summary>
    public interface DeviceCapabilities
    {
        bool IsDeviceArchiveSupported(Guid devTypeId);
        string GetDevTypeName(Guid devTypeId);
        bool IsDevTypeSupportStreamType(Guid devTypeId, StreamTypes streamType);
        List<VideoStreamFormats> GetSupportedVideoFormats(Guid devTypeId, StreamTypes streamType);
        bool IsSoundSupported(Guid devTypeId);
        bool IsTransmitSoundSupported(Guid devTypeId);
        bool IsIOSupported(Guid devTypeId);
        bool IsPTZSupported(Guid devTypeId);
        Dictionary<int, ExternalNetworkPortInfo> GetExternalNetworkPortInfo(Guid devTypeId, ChannelPortContext channelPorts);
        bool IsSecureConnectionSupported(Guid devTypeId);
        bool IsMultiChannelServerSupported(Guid devTypeId);
        bool IsChannelNumberSupported(Guid devTypeId);
        bool RTSPModelSupportsStream(Guid model, StreamTypes streamType);
        bool RTSPModelSupportsMultiChannelServer(Guid model);
        bool RTSPModelSupportsDeviceArchive(Guid model);
        bool RTSPModelSupportsPTZ(Guid model);
        bool RTSPModelSupportsSoundReceiving(Guid model);
        bool RTSPModelSupportsSoundTransmit(Guid model);
        bool RTSPModelSupportsIoProcessingEnabled(Guid model);
        List<VideoStreamFormats> RTSPModelSupportsVideoStreamFormats(Guid model, StreamTypes streamType);
        List<DevicePortDescriptor> GetPortListFromModel(Guid modelId);
    }

    /// <summary>
    /// One network port a camera model listens on.
    /// </summary>
    [Serializable]

    public class DevicePortDescriptor
    {
        public DevicePortDescriptor(int id, bool isExternallyDefined)
        {
            Id = id;
            IsExternallyDefined = isExternallyDefined;
        }

        public int Id { get; }

        public bool IsExternallyDefined { get; }

        public int GetId()
        {
            return Id;
        }
    }

    /// <summary>
    /// What one camera model supports, as the device catalogue describes it.
    /// </summary>
    [Serializable]

    public class DeviceModelInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ManufacturerName { get; set; }
        public List<StreamTypes> Streams { get; set; } = new List<StreamTypes> { StreamTypes.Main };
        public Dictionary<StreamTypes, List<VideoStreamFormats>> VideoFormats { get; set; } = new Dictionary<StreamTypes, List<VideoStreamFormats>>();
        public bool DeviceArchive { get; set; }
        public bool SoundReceiving { get; set; }
        public bool SoundTransmit { get; set; }
        public bool Io { get; set; }
        public bool IoProcessingEnabled { get; set; }
        public bool Ptz { get; set; }
        public bool SecureConnection { get; set; }
        public bool MultiChannelServer { get; set; }
        public bool ChannelNumber { get; set; }
        public List<DevicePortDescriptor> Ports { get; set; } = new List<DevicePortDescriptor>();
    }
}
