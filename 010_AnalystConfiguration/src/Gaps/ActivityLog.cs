using Gardalor.Config;
using Gardalor.ClientServer.Videowall;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ActivityLog
    {
        // <gen>
        public static void LogRequest(string arg0) { throw new NotImplementedException(); }
        public static void VideowallsToServices(CommonConfig config) { throw new NotImplementedException(); }
        public static void Write(string arg0) { throw new NotImplementedException(); }
        public static void Register(string arg0, dynamic arg1) { throw new NotImplementedException(); }
        public static void vshhyLH9eC(string commandName) { throw new NotImplementedException(); }
        // </gen>
    }
}
