using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class SyncChecks
    {
        // <gen>
        public static bool ClassifyException(ConfigStorageException configException) { throw new NotImplementedException(); }
        public static bool IsRevisionMismatch(object revId, SingleServerConfig? singleConfigCached) { throw new NotImplementedException(); }
        // </gen>
    }
}
