namespace ServerCore
{
    public partial class ApiClientFactory
    {
        /// <summary>Where the server's gateway listens: its port from the running server's settings (none: 0).</summary>
        public GatewayLocator GetGatewayLocator() => new GatewayLocator { GatewayPort = GetSettings()?.GatewaySettings?.Port ?? 0 };
    }
}
