using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class AttachSystemToStorageRequest : Gardalor.ClientServer.CommandRequest
    {
        // <gen>
        public string ServerUrl { get; set; }
        public object AttachedConfig { get; set; }
        // </gen>
    }
}
