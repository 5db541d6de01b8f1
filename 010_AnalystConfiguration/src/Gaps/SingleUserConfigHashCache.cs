using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class SingleUserConfigHashCache
    {
        public SingleUserConfigHashCache()
        {
        }

        public SingleUserConfigHashCache(dynamic getDataDirectory)
        {
            GetDataDirectory = getDataDirectory;
        }

        public dynamic GetDataDirectory { get; set; }

        // <gen>
        public string GetConfigHash(Guid configId, dynamic id) { throw new NotImplementedException(); }
        public void SaveConfigHash(string hash, dynamic id, dynamic id2) { throw new NotImplementedException(); }
        public void ClearCache() { throw new NotImplementedException(); }
        // </gen>
    }
}
