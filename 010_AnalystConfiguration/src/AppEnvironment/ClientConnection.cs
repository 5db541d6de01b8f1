using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ClientConnection
    {
        // <gen>
        public Exception ValidateRequest(ProxyServerStreamedRequest request, dynamic clientData) { throw new NotImplementedException(); }
        // </gen>
    }
}
