namespace ServerCore
{
    public partial class ApiClientFactory
    {
        /// <summary>Where the server's gateway listens: its port from the running server's settings (none: 0).</summary>
        public GatewayLocator GetGatewayLocator() => new GatewayLocator { GatewayPort = GetSettings()?.GatewaySettings?.Port ?? 0 };

        /// <summary>The same gateway locator (the name the event subscriptions call it by).</summary>
    }
}
