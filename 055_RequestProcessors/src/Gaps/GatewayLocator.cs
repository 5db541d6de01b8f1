using System;

namespace ServerCore
{
    public class GatewayLocator
    {
    }
}
