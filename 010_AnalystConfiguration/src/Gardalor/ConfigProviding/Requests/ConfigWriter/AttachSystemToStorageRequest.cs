using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class AttachSystemToStorageRequest : Gardalor.ClientServer.CommandRequest
    {
        public string ServerUrl { get; set; }
        public CommonConfig AttachedConfig { get; set; }
    }
}
