using System;

namespace RequestProcessors
{
    /// <summary>The running channels of this server.</summary>
    public interface IRtChannelsProvider
    {
        RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId);
    }
}
