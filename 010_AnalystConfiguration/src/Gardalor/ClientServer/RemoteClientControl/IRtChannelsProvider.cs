using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.ClientServer.RemoteClientControl
{
    /// <summary>The server's live channels by id (null when the channel does not run on this server).</summary>
    public interface IRtChannelsProvider
    {
        RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId);
    }
}

namespace Gardalor.ClientServer.RemoteClientControl
{
    /// <summary>The live channels this server runs, from the server's live-channel list (ChannelEventPublisher).</summary>
    public class LiveChannelsProvider : IRtChannelsProvider
    {
        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId)
        {
            RealTimeCameraChannel channel;
            return AppEnvironment.ChannelEventPublisher.GetChannelInfo().TryGetValue(channelId, out channel) ? channel : null;
        }
    }
}
