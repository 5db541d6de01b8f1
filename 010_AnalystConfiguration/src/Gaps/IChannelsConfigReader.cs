using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public interface IChannelsConfigReader
    {
        // <gen>
        object FindChannelConfig(object getChannelId);
        object ServerForChannelResolver { get; set; }
        ConnectionParameters ExtractProxyConnectionParameters(object id);
        // </gen>
    }
}
