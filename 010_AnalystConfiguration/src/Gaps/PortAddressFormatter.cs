using Gardalor.Network;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class PortAddressFormatter
    {
        // <gen>
        public static object OnlySync { get; set; }
        public static bool IsHistoricalStorage(object newState) { throw new NotImplementedException(); }
        public static string FormatAddress(string hostFromUrl, int portFromUrl, NetworkProtocol networkProtocolFromUrl) { throw new NotImplementedException(); }
        public static string FormatUrl(string host, object getServerPort, object http) { throw new NotImplementedException(); }
        public static bool IsLoopback(object getServerUrls) { throw new NotImplementedException(); }
        public static int EccPort { get; set; }
        public static string GetLocalUrl(object configServerPort) { throw new NotImplementedException(); }
        public static int DefaultHttpsPort { get; set; }
        // </gen>
    }
}
