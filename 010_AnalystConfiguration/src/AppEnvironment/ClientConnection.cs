using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ClientConnection
    {
        public Exception ValidateRequest(ProxyServerStreamedRequest request, dynamic clientData) { throw new NotImplementedException(); }
    }
}
