using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class EmergencyCreateStorageRequest : Gardalor.ClientServer.ServerRequest
    {
        public ServerUrls NewServerUrls { get; set; }
        public Guid NewStorageId { get; set; }
    }
}
