using System;
using System.Xml.Serialization;
using RequestProcessors;
using ServerCore;

namespace Gardalor
{
    /// <summary>A mobile device registered for push messages: its id, name, push token, user and OS.</summary>
    [Serializable]
    // The device list is kept as XML of this type (010 PushSettingsStore): the kinds of device it holds.
    [XmlInclude(typeof(MobilePushAppleDeviceInfo)), XmlInclude(typeof(MobilePushAndroidDeviceInfo)), XmlInclude(typeof(Gardalor.ClientServer.MobilePushDebugAppleDeviceInfo))]
    public abstract class MobilePushDeviceInfo
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string Token { get; set; }
        public string UserName { get; set; }
        public abstract MobilePushOs MobileOs { get; }
    }
}
