using Gardalor.Config;
using Gardalor.ClientServer.Videowall;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ActivityLog
    {
        public static void LogRequest(string arg0) { Write("Request: " + arg0); }
        /// <summary>
        /// Moves the videowalls a read config keeps among its servers to its services; 029's config model
        /// keeps no videowall entries, so a read config has none to move.
        /// </summary>
        public static void VideowallsToServices(CommonConfig config) { }
        /// <summary>The server's activity log (the "Activity" log of ErrorLog).</summary>
        public static void Write(string arg0) { ErrorLog.GetLogger("Activity").Info(arg0); }
        public static void Register(string arg0, dynamic arg1)
        {
            var values = arg1 as System.Collections.IEnumerable;
            Write(arg0 + ": " + (values != null && !(arg1 is string) ? string.Join(", ", System.Linq.Enumerable.Cast<object>(values)) : (string)Convert.ToString(arg1)));
        }
        public static void LogPtzCommand(string commandName) { Register("PtzCommand", commandName); }
    }
}
