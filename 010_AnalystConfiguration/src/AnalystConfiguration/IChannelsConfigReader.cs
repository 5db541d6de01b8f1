using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AnalystConfiguration
{
    /// <summary>
    /// 029's channels config reader with what the proxy processors of 010 also ask of it: which
    /// server hosts a channel, and how to reach a channel through its hosting server.
    /// </summary>
    public interface IChannelsConfigReader : Gardalor.Config.IChannelsConfigReader
    {
        Gardalor.Config.ConfigProviding.IServerForChannelResolver ServerForChannelResolver { get; set; }
        ConnectionParameters ExtractProxyConnectionParameters(dynamic id);
    }
}
