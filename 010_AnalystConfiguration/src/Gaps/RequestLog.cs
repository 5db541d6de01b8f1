using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class RequestLog
    {
        // <gen>
        public static void Warning(object arg0, string arg1) { throw new NotImplementedException(); }
        public static void Error(object arg0, object message) { throw new NotImplementedException(); }
        // </gen>
    }
}
