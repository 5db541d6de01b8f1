using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace Gardalor.Config.ConfigProviding
{
    [Serializable]

    public class ProxyCameraService : AccessRules.ICameraService
    {
        public ProxyCameraService()
        {
        }

        public ProxyCameraService(IServerForChannelResolver serverForChannelResolver, Gardalor.Config.IMultiServerConfigReader m_serversConfigReader, ConnectionParameters parameters, SubStreamParameters[] subStreams, AuthInfo authInfo)
        {
            ServerForChannelResolver = serverForChannelResolver;
            M_serversConfigReader = m_serversConfigReader;
            Parameters = parameters;
            SubStreams = subStreams;
            AuthInfo = authInfo;
        }

        public IServerForChannelResolver ServerForChannelResolver { get; set; }
        public Gardalor.Config.IMultiServerConfigReader M_serversConfigReader { get; set; }
        public ConnectionParameters Parameters { get; set; }
        public SubStreamParameters[] SubStreams { get; set; }
        public AuthInfo AuthInfo { get; set; }

        /// <summary>Recording-mode commands go to the hosting server, which this server cannot reach here.</summary>
        public AccessRules.RecordModeController GetRecordModeController()
        {
            throw new NotSupportedException("The camera is hosted by another server.");
        }

    }
}
