using System;
using ServerCore;

namespace Gardalor
{
    /// <summary>A mobile device registered for push messages: its id, name, push token, user and OS.</summary>
    [Serializable]
    public abstract class MobilePushDeviceInfo
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string Token { get; set; }
        public string UserName { get; set; }
        public abstract MobilePushOs MobileOs { get; }
    }
}
