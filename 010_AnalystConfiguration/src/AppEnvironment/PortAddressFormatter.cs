using Gardalor.Network;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class PortAddressFormatter
    {
        public static dynamic OnlySync { get; set; }
        public static bool IsHistoricalStorage(dynamic newState) { throw new NotImplementedException(); }
        /// <summary>The base URL of a host and port: https for the secure protocols, else http.</summary>
        public static string FormatAddress(string hostFromUrl, int portFromUrl, NetworkProtocol networkProtocolFromUrl)
        {
            var scheme = networkProtocolFromUrl == NetworkProtocol.Https || networkProtocolFromUrl == NetworkProtocol.Secure ? "https" : "http";
            return scheme + "://" + hostFromUrl + ":" + portFromUrl;
        }
        public static string FormatUrl(string host, dynamic getServerPort, dynamic http) => FormatAddress(host, (int)getServerPort, (NetworkProtocol)http);
        /// <summary>Whether a server's local URL names this machine by a loopback address.</summary>
        public static bool IsLoopback(dynamic getServerUrls)
        {
            string url = ((Gardalor.ClientServer.ServerUrls)getServerUrls)?.LocalUrl;
            Uri uri;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url.Contains("://") ? url : "http://" + url, UriKind.Absolute, out uri))
                return false;
            System.Net.IPAddress address;
            return uri.IsLoopback || (System.Net.IPAddress.TryParse(uri.Host, out address) && System.Net.IPAddress.IsLoopback(address));
        }
        public static int EccPort { get; set; }
        /// <summary>This server reached on this machine at the given port.</summary>
        public static string GetLocalUrl(dynamic configServerPort) => FormatAddress("127.0.0.1", (int)configServerPort, NetworkProtocol.Http);
        public static int DefaultHttpsPort { get; set; }
    }
}
