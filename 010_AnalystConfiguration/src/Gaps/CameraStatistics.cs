using Gardalor.ClientServer.RemoteClientControl;
using System;
using Gardalor.Monitoring;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CameraStatistics
    {
        // <gen>
        public static dynamic GetStatistic(dynamic secChannel, dynamic channelInfo, IRtChannelsProvider _channelsProvider) { throw new NotImplementedException(); }
        // </gen>
    }
}
