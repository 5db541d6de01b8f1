using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class DetachServerRequest : Gardalor.ClientServer.CommandRequest
    {
        // <gen>
        public string ServerUrl { get; set; }
        public Guid ServerId { get; set; }
        // </gen>
    }
}
