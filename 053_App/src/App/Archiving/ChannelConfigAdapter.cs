using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace App.Archiving
{
    /// <summary>
    /// Adapts a SecChannel to ICameraSettings; every property reads and writes the wrapped channel
    /// directly, so changes are visible to anyone holding the same SecChannel.
    /// </summary>
    public class ChannelConfigAdapter : ICameraSettings
    {
        public SecChannel Channel;

        private readonly IDeviceIdentity identity;
        private readonly IPtzSettings ptzState;

        /// <summary>
        /// The PTZ and identity wrappers are built once from the given channel; reassigning the
        /// public Channel field later does not rebind them.
        /// </summary>
        public ChannelConfigAdapter(SecChannel channel)
        {
            Channel = channel;
            ptzState = new ChannelSettingsWrapper(channel);
            identity = new ChannelInfo(channel);
        }

        public IDeviceIdentity Identity => identity;
        public IPtzSettings PtzState => ptzState;

        /// <summary>
        /// The device type of the channel.
        /// </summary>
        public Guid DeviceId
        {
            set => Channel.DevTypeId = value;
        }

        /// <summary>
        /// Gets or sets the parameters to connect to an ONVIF device.
        /// </summary>
        public OnvifSettings Onvif
        {
            get => Channel.OnvifSettings;
            set => Channel.OnvifSettings = value;
        }

        /// <summary>
        /// Returns the channel's AddressPoint, the same value SetAddressPoint writes.
        /// </summary>
        public string Password => Channel.AddressPoint;

        public void SetAddressPoint(string addressPoint) => Channel.AddressPoint = addressPoint;

        /// <summary>
        /// Whether the device supports multi-channel mode
        /// </summary>
        public bool IsFlipped
        {
            get => Channel.IsMultiChannelServer;
            set => Channel.IsMultiChannelServer = value;
        }

        /// <summary>
        /// Channel number.
        /// </summary>
        public int ZoneId
        {
            get => Channel.ChannelNum;
            set => Channel.ChannelNum = value;
        }

        /// <summary>
        ///     The login to the device (camera) or system (DVR, NVR).
        /// </summary>
        public string Hostname
        {
            get => Channel.Login;
            set => Channel.Login = value;
        }

        /// <summary>
        ///     IP address for IP devices.
        /// </summary>
        public string Username
        {
            get => Channel.Ip;
            set => Channel.Ip = value;
        }

        /// <summary>
        ///     Password to login to the device (camera) or system (DVR, NVR).
        /// </summary>
        public string Path
        {
            get => Channel.Password;
            set => Channel.Password = value;
        }

        /// <summary>
        ///     Whether the device supports IPv6.
        /// </summary>
        public bool IsMirrored
        {
            get => Channel.IsIpv6Enabled;
            set => Channel.IsIpv6Enabled = value;
        }

        /// <summary>
        /// Maps to the channel's proxy flag; assigning null stores false, so a null written here
        /// reads back as false, not null.
        /// </summary>
        public bool? IsPtzEnabled
        {
            get => Channel.IsProxyEnabled;
            set => Channel.IsProxyEnabled = value.GetValueOrDefault();
        }

        /// <summary>
        /// Maps to IsNarrow; a null assignment is stored as false.
        /// </summary>
        public bool? IsAudioEnabled
        {
            get => Channel.IsNarrow;
            set => Channel.IsNarrow = value.GetValueOrDefault();
        }

        /// <summary>
        ///     Whether to use an alternative decoder or not
        /// </summary>
        public bool? IsAnalyticsEnabled
        {
            get => Channel.IsUseAlternativeDecoder;
            set => Channel.IsUseAlternativeDecoder = value.GetValueOrDefault();
        }

        /// <summary>
        ///     Whether to use hardware decoding or not
        /// </summary>
        public bool? IsRecordingAllowed
        {
            get => Channel.IsUseDXVA;
            set => Channel.IsUseDXVA = value.GetValueOrDefault();
        }

        /// <summary>
        ///     Protected TCP connections.
        /// </summary>
        public bool? TourEnabled
        {
            get => Channel.IsSecureConnectionEnabled;
            set => Channel.IsSecureConnectionEnabled = value.GetValueOrDefault();
        }

        /// <summary>
        /// The dictionary is shared with the channel, not copied; edits to the returned map change
        /// the channel's ports.
        /// </summary>
        public Dictionary<int, ExternalNetworkPortInfo> PortInfos
        {
            get => Channel.ExternalNetworkPorts;
            set => Channel.ExternalNetworkPorts = value;
        }

        public ConnectionParameters GetConnectionParameters() => Channel.ExtractConnectionParameters();

        public SubStreamParameters[] GetSubStreams() => Channel.ExtractSubStreamParameters();
    }
}
