using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProxyRequestSender
    {
        public static void Send(dynamic getRequest, dynamic responseTarget, dynamic externalUrl, int forwardTimeout, dynamic none) { throw new NotImplementedException(); }
    }
}
