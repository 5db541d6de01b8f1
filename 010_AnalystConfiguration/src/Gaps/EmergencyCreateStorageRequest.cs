using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class EmergencyCreateStorageRequest
    {
        // <gen>
        public AuthInfo AuthInfo { get; set; }
        public ServerUrls NewServerUrls { get; set; }
        public Guid NewStorageId { get; set; }
        // </gen>
    }
}
