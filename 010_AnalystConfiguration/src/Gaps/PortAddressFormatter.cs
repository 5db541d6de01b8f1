using Gardalor.Network;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class PortAddressFormatter
    {
        // <gen>
        public static dynamic OnlySync { get; set; }
        public static bool IsHistoricalStorage(dynamic newState) { throw new NotImplementedException(); }
        /// <summary>The base URL of a host and port: https for the secure protocols, else http.</summary>
        public static string FormatAddress(string hostFromUrl, int portFromUrl, NetworkProtocol networkProtocolFromUrl)
        {
            var scheme = networkProtocolFromUrl == NetworkProtocol.Https || networkProtocolFromUrl == NetworkProtocol.Secure ? "https" : "http";
            return scheme + "://" + hostFromUrl + ":" + portFromUrl;
        }
        public static string FormatUrl(string host, dynamic getServerPort, dynamic http) { throw new NotImplementedException(); }
        public static bool IsLoopback(dynamic getServerUrls) { throw new NotImplementedException(); }
        public static int EccPort { get; set; }
        public static string GetLocalUrl(dynamic configServerPort) { throw new NotImplementedException(); }
        public static int DefaultHttpsPort { get; set; }
        // </gen>
    }
}
