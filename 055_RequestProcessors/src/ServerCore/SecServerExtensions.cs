using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Network;

namespace ServerCore
{
    /// <summary>A server of the config as addresses: its URL for a protocol, and its local/external URLs.</summary>
    public static class SecServerExtensions
    {
        public static ServerLocation GetLocation(this SecServer server) =>
            new ServerLocation(server.Ip, server.Port, NetworkAddressHelper.DefaultSslPort);

        public static ServerUrls GetServerUrls(this SecServer server, NetworkProtocol protocol) =>
            new ServerUrls(server.GetLocation(), protocol);

        public static ServerUrls GetServerUrls(this SecServer server) => server.GetServerUrls(NetworkProtocol.Http);

        public static string GetServerUrl(this SecServer server, NetworkProtocol protocol) => server.GetLocation().GetServerUrl(protocol);
    }
}
