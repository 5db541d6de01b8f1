extern alias rp055;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ServerRestProvider
    {
        public System.Threading.Tasks.Task<bool> CanProxyRequestAsync(Gardalor.ClientServer.ServerUrls serverUrls, object options)
        {
            // A request can be proxied when the other server answers at its URL.
            return System.Threading.Tasks.Task.FromResult(AppEnvironment.ProxyRequestSession.TryReceiveObject(new rp055::ServerCore.ServerIsAvailableRequest { ServerUrls = serverUrls }) != null);
        }
        public ServerRestProvider()
        {
        }

        public ServerRestProvider(dynamic certificate)
        {
            Certificate = certificate;
        }

        public dynamic Certificate { get; set; }

    }
}
