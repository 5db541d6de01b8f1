using Gardalor.ClientServer.Videowall;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class SaveVideowallConfigRequest : Gardalor.ClientServer.CommandRequest
    {
        public string ServerUrl { get; set; }
        public VideowallConfig NewVideowallConfig { get; set; }
    }
}
