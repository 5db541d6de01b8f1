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

        // <gen>
        public Guid GetStorageId() { throw new NotImplementedException(); }
        public dynamic GetStorageLocation(bool withChecks) { throw new NotImplementedException(); }
        // </gen>
    }
}
