using Gardalor;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    /// <summary>
    /// The live channels as the command processors reach them: the server's channel list
    /// (029 IRtChannelsProvider, 040's real-time controller in the server); null for a channel
    /// that does not run on this server. The publisher's static look-ups read the same list.
    /// </summary>
    [Serializable]

    public class ChannelFactory
    {
        private readonly IRtChannelsProvider _channelsProvider;

        public ChannelFactory(IRtChannelsProvider channelsProvider)
        {
            _channelsProvider = channelsProvider;
            ChannelEventPublisher.ChannelsProvider = channelsProvider;
        }

        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid id, AuthInfo authInfo) => _channelsProvider.GetRealTimeCameraChannel(id);
    }
}
