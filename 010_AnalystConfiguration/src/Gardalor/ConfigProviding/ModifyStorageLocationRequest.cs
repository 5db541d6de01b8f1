using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ModifyStorageLocationRequest : Gardalor.ClientServer.ServerRequest
    {
        public ServerLocation StorageLocation { get; set; }
        public Guid StorageId { get; set; }
        public AuthInfo StorageSuperAuthInfo { get; set; }
        public string InitiatorName { get; set; }
    }
}
