using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ChannelEventPublisher
    {
        // <gen>
        public static void s5gEFM0nFP(dynamic createChannelEvent) { throw new NotImplementedException(); }
        public static RealTimeCameraChannel FindChannel(Guid id) { throw new NotImplementedException(); }
        public static bool IsLocalChannel(dynamic getChannelId) { throw new NotImplementedException(); }
        public static bool IF3EEo43iI(Guid channelId) { throw new NotImplementedException(); }
        public static Guid GetServerId() { throw new NotImplementedException(); }
        public static void Publish(CoreEvent coreEvent) { throw new NotImplementedException(); }
        public static MobilePushConfig GetMobilePushConfig() { throw new NotImplementedException(); }
        public static Guid GetCurrentAppGuid() { throw new NotImplementedException(); }
        public static dynamic GetChannelInfo() { throw new NotImplementedException(); }
        // </gen>
    }
}
