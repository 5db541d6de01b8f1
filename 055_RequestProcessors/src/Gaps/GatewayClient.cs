using System;

namespace ServerCore
{
    public class GatewayClient
    {
    }
}
