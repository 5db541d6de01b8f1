using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProxyRequestSender
    {
        // <gen>
        public static void Send(dynamic getRequest, dynamic responseTarget, dynamic externalUrl, int forwardTimeout, dynamic none) { throw new NotImplementedException(); }
        // </gen>
    }
}
