using Gardalor.ClientServer.RemoteClientControl;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CameraStatistics
    {
        // <gen>
        public static object GetStatistic(object secChannel, object channelInfo, IRtChannelsProvider _channelsProvider) { throw new NotImplementedException(); }
        // </gen>
    }
}
