using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ModifyStorageLocationRequest
    {
        // <gen>
        public ServerLocation StorageLocation { get; set; }
        public Guid StorageId { get; set; }
        public AuthInfo StorageSuperAuthInfo { get; set; }
        public string InitiatorName { get; set; }
        public AuthInfo AuthInfo { get; set; }
        // </gen>
    }
}
