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
