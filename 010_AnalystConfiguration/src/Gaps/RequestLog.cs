using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class RequestLog
    {
        // <gen>
        public static void Warning(dynamic arg0, string arg1) { throw new NotImplementedException(); }
        public static void Error(dynamic arg0, dynamic message) { throw new NotImplementedException(); }
        // </gen>
    }
}
