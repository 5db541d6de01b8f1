using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetPlanRequest : Gardalor.ClientServer.ServerRequest
    {
        public GetPlanRequest()
        {
        }

        public GetPlanRequest(ServerUrls _serverUrls, AuthInfo _authInfo, Guid serverId)
        {
            ServerUrls = _serverUrls;
            AuthInfo = _authInfo;
            ServerId = serverId;
        }

        public ServerUrls _serverUrls { get; set; }
        public AuthInfo _authInfo { get; set; }
        public Guid ServerId { get; set; }

        public string ServerUrl { get; set; }
        public Guid PlanId { get; set; }
    }
}
