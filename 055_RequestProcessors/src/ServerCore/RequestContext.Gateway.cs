namespace ServerCore
{
    public partial class RequestContext
    {
        public GatewayClient GetGatewayClient() => new GatewayClient();
    }
}
