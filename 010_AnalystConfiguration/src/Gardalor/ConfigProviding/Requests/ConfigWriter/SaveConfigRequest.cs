using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class SaveConfigRequest : Gardalor.ClientServer.CommandRequest
    {
        // <gen>
        public CommonConfig CommonConfig { get; set; }
        public string ServerUrl { get; set; }
        // </gen>
    }
}
