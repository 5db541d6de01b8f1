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

        public ConfigProvider(object storageConfigUrls, object authInfo)
        {
            StorageConfigUrls = storageConfigUrls;
            AuthInfo = authInfo;
        }

        public object StorageConfigUrls { get; set; }
        public AuthInfo AuthInfo { get; set; }

        // <gen>
        public Guid GetStorageId() { throw new NotImplementedException(); }
        public object GetStorageLocation(object arg0) { throw new NotImplementedException(); }
        // </gen>
    }
}
