using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class GetConfigForConfigureRequest : Gardalor.ClientServer.ServerRequest
    {
        public string ServerUrl { get; set; }
    }
}
