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

        public SingleUserConfigHashCache(object getDataDirectory)
        {
            GetDataDirectory = getDataDirectory;
        }

        public object GetDataDirectory { get; set; }

        // <gen>
        public string GetConfigHash(Guid configId, object id) { throw new NotImplementedException(); }
        public void SaveConfigHash(string hash, object id, object id2) { throw new NotImplementedException(); }
        public void ClearCache() { throw new NotImplementedException(); }
        // </gen>
    }
}
