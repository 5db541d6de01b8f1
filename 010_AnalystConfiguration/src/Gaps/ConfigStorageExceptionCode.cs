using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ConfigStorageExceptionCode
    {
        // <gen>
        public static dynamic ProtocolError { get; set; }
        // </gen>
    }
}
