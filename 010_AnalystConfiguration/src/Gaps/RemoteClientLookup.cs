using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class RemoteClientLookup
    {
        // <gen>
        public static object IYdut7ZDsC(object serverRemoteClientsInfo) { throw new NotImplementedException(); }
        public static T Deserialize<T>(object result) { throw new NotImplementedException(); }
        public static object SerializeObject(object createMultiserverInfo) { throw new NotImplementedException(); }
        public static T BuildObject<T>(string json) { throw new NotImplementedException(); }
        // </gen>
    }
}
