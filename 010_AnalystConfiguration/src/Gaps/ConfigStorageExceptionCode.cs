using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ConfigStorageExceptionCode
    {
        // <gen>
        public static object ProtocolError { get; set; }
        // </gen>
    }
}
