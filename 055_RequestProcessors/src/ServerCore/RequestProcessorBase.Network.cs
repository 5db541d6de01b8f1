using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using AppEnvironment;
using Gardalor;
using Gardalor.Config;

namespace ServerCore
{
    /// <summary>The HTTP processor as the network server runs it: the request and response over the connection.</summary>
    public abstract partial class RequestProcessorBase : Gardalor.Network.IHttpRequestProcessor
    {
        public void ProcessHttpRequest(string method, Uri url, NameValueCollection headers, Stream body,
            IPEndPoint localEndPoint, IPEndPoint remoteEndPoint, Stream output, AuthInfo authInfo, User user)
        {
            var response = new ResponseWrapper(output);
            response.SetCloseAfterResponse(true);
            Attach(new ServerRequestInfo(method, url, headers, body, localEndPoint, remoteEndPoint), response,
                new ClientData(remoteEndPoint.Address.ToString(), remoteEndPoint.Port, Guid.NewGuid()), user, authInfo);
            Run();
        }
    }
}
