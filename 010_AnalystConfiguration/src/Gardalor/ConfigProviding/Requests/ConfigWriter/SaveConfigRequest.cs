using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class SaveConfigRequest : Gardalor.ClientServer.CommandRequest
    {
        public CommonConfig CommonConfig { get; set; }
        public string ServerUrl { get; set; }
    }
}
