using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProxyRequestSession
    {
        public ProxyRequestSession()
        {
        }

        public ProxyRequestSession(ServerRequest serverRequest)
        {
            ServerRequest = serverRequest;
        }

        public ServerRequest ServerRequest { get; set; }

        // <gen>
        public void TryReceiveObject(ServerInfoRequest serverInfoRequest) { throw new NotImplementedException(); }
        public static object ReceiveObject(object getServerRequestProcessorStorageStatusRequest) { throw new NotImplementedException(); }
        public Byte[] FetchResponse() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
        public static Exception ExecuteServerCommand<TRequest>(TRequest newRequest) { throw new NotImplementedException(); }
        public static Gardalor.ClientServer.ServerIsAvailableInfo SendRequest(Gardalor.ClientServer.ServerIsAvailableRequest serverIsAvailableRequest) { throw new NotImplementedException(); }
        // </gen>
    }
}
