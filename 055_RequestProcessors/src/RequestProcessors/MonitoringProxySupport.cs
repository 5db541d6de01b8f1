using System.Threading.Tasks;
using Gardalor.ClientServer;

namespace RequestProcessors
{
    /// <summary>Limits a user's client connections (ConnectionLimitManager).</summary>
    internal interface IConnectionLimiter
    {
        /// <summary>True when the user's limit of client connections is reached.</summary>
        Task<bool> IsConnectionAllowedAsync(Gardalor.Config.User user, System.Guid connId);
    }

    internal static class MonitoringProxyUrls
    {
        /// <summary>The relative URL under the base URL (MonitoringProxyProcessor's monitoring API).</summary>
        public static string CombineUrl(this string baseUrl, string relativeUrl) => Gardalor.Util.UrlHelper.CombineUrl(baseUrl, relativeUrl);
    }
}

namespace ServerCore
{
    public partial class ArchiveHttpClient
    {
        /// <summary>The client's request sent on to the server (requestPath null: its own path), the answer written back to it.</summary>
        public Task<bool> SendRequestAndSaveResponseToStreamAsync(ServerUrls serverUrls, string requestPath) => SendRequestAsync(serverUrls, requestPath);
    }

    public partial class GatewayClient
    {
        /// <summary>
        /// Whether the server serves its clients' WebSocket protocol: its web API (where /webapi/ws is mapped) took a port
        /// (second number of Config/netports).
        /// </summary>
        public bool IsIsKeepAliveSupported()
        {
            var ports = HostServerCore.ReadNetPorts();
            return ports.Length > 1 && int.TryParse(ports[1], out var port) && port > 0;
        }
    }
}
