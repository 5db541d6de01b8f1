using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class RequestLog
    {
        /// <summary>Logs for a request processor (its type names the source).</summary>
        public static void Warning(object arg0, string arg1) { AppServices.Logger.GetLogger("Requests").Warn(arg0?.GetType().Name + ": " + arg1); }
        public static void Error(object arg0, string message) { AppServices.Logger.GetLogger("Requests").Error(arg0?.GetType().Name + ": " + message); }
    }
}
