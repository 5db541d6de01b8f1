using System;
using Gardalor.RealTimeFrameProviding;

namespace RequestProcessors
{
    /// <summary>The running channels of this server, and notices when one is added, started or removed.</summary>
    public interface IRtChannelsProvider
    {
        RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId);
        event Action<Guid> RtChannelAdded;
        event Action<Guid> RtChannelStarted;
        event Action<Guid> RtChannelRemoved;
    }
}
