using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class SyncChecks
    {
        // <gen>
        public static dynamic ClassifyException(ConfigStorageException configException) { throw new NotImplementedException(); }
        public static bool IsRevisionMismatch(dynamic revId, SingleServerConfig? singleConfigCached) { throw new NotImplementedException(); }
        // </gen>
    }
}
