/*
 * Aggregates what is known about one device: its ids, model and manufacturer strings, capability
 * data, the helper and factory objects held for connecting, streaming, sound and IP changes, plus
 * scales and resolutions. It has only public fields and no logic, so every reference field other
 * than resolutions starts null until a caller fills it.
 */
using Gardalor.IpDevices.Registration;
using Gardalor.IpDevices.Util;

namespace Gardalor.Common
{
    public class DeviceDescriptor
    {
        public System.Guid id;
        public System.Guid[] channelIds;
        public string model;
        public string manufacturer;
        public DevType_Capabilities capabilities;
        public Gardalor.RealTimeFrameProviding.PanoramicMode[] panoramicModes;
        public ConnectionStreamHandler network;
        public DeviceConnectionFactory connectionFactory;
        public OnvifCapabilitiesProvider streaming;
        public System.Collections.Generic.List<NetworkEndpoint> endpoints;
        public Gardalor.IpDevices.OutputSoundCodecs.OutputSoundCodec soundCodec;
        public OutputSoundCodecFactory settings;
        public SettingsFactory timing;
        public IpChangeHandler status;
        public ChangeIpAddressRequirements ipChangeRequirements;
        public DeviceStorageType storageType;
        public double[] scales;
        public DeviceIdentity[] identities;
        /// <summary>
        /// Starts as an empty list, so callers can add to it without a null check. List.Contains
        /// and IndexOf match entries through Resolution.Equals, which compares width and height.
        /// </summary>
        public System.Collections.Generic.List<Resolution> resolutions = new System.Collections.Generic.List<Resolution>();
    }
}
