using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProxyRequestSender
    {
        // <gen>
        public static void Send(object getRequest, object responseTarget, object externalUrl, int forwardTimeout, object none) { throw new NotImplementedException(); }
        // </gen>
    }
}
