using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigProvider
    {
        public ConfigProvider()
        {
        }

        public ConfigProvider(dynamic storageConfigUrls, AuthInfo authInfo)
        {
            StorageConfigUrls = storageConfigUrls;
            AuthInfo = authInfo;
        }

        public dynamic StorageConfigUrls { get; set; }
        public AuthInfo AuthInfo { get; set; }

        /// <summary>The id of the storage at StorageConfigUrls, as the storage server answers it.</summary>
        public Guid GetStorageId()
        {
            var request = new GetStorageIdRequest { ServerUrls = StorageConfigUrls, AuthInfo = AuthInfo };
            return ((Box<Guid>)AppEnvironment.ProxyRequestSession.ReceiveObject(request)).Value;
        }

        /// <summary>Where the storage at StorageConfigUrls says the storage is.</summary>
        public dynamic GetStorageLocation(bool withChecks)
        {
            var request = new GetStorageLocationRequest { ServerUrls = StorageConfigUrls, AuthInfo = AuthInfo };
            return (Gardalor.ClientServer.ServerLocation)AppEnvironment.ProxyRequestSession.ReceiveObject(request);
        }
    }
}
