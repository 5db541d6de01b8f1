using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class GetConfigForConfigureRequest : Gardalor.ClientServer.ServerRequest
    {
        // <gen>
        public string ServerUrl { get; set; }
        // </gen>
    }
}
