using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>The streams of the server's enabled channels that run.</summary>
    [Serializable]
    public class CameraStreamsInfoRequestResponse
    {
        public CameraStreamsInfoRequestResponse(List<CameraStreamsInfo> streamsInfos)
        {
            StreamsInfos = streamsInfos;
        }

        public List<CameraStreamsInfo> StreamsInfos { get; }
    }
}
