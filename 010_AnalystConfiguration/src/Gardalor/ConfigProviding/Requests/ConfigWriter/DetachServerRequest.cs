using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class DetachServerRequest : Gardalor.ClientServer.CommandRequest
    {
        public string ServerUrl { get; set; }
        public Guid ServerId { get; set; }
    }
}
