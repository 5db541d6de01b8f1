namespace ServerCore
{
    /// <summary>
    /// Where this server's HTTP gateway answers for a given local address: host and port (the port is
    /// set by the host from the server settings).
    /// </summary>
    public class GatewayLocator
    {
        public int GatewayPort { get; set; } = 8080;

        public string GetGatewayHost(string address) => "http://" + address + ":" + GatewayPort;

        /// <summary>The gateway's base address on that local address; null when the server has no gateway port.</summary>
        public string GetGatewayUrl(string address) => GatewayPort > 0 ? GetGatewayHost(address) : null;
    }
}
