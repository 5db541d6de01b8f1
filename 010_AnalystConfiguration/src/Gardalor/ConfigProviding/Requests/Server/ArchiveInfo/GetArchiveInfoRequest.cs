using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class GetArchiveInfoRequest : Gardalor.ClientServer.ServerRequest
    {
        public string ServerUrl { get; set; }
    }
}
