/*
 * Handles a Kestrel request for WebSocket controller T: each call wraps the HttpContext and the
 * stored proxy-connection checker in a WebSocketRequestHandler, gets the controller from the
 * dependency resolver and passes the handler to its AcceptSocketAsync.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Gardalor.NetworkServer;

namespace Gardalor.WebApiServer.Kestrel
{
    internal class KestrelWebSocketControllerMiddleware<T> where T : Gardalor.Network.WebSockets.WebSocketController
    {
        private readonly IWebApiDependencyResolver _webApiServerDependencyResolver;
        private readonly IExternalProxyConnectionChecker _externalProxyConnectionParametersChecker;

        public KestrelWebSocketControllerMiddleware(RequestDelegate next, IWebApiDependencyResolver webApiServerDependencyResolver, IExternalProxyConnectionChecker externalProxyConnectionParametersChecker)
        {
            // The resolver is required because Invoke uses it on every request, while the proxy
            // checker is stored as given, even when null.
            _webApiServerDependencyResolver = webApiServerDependencyResolver ?? throw new ArgumentNullException(nameof(webApiServerDependencyResolver));

            _externalProxyConnectionParametersChecker = externalProxyConnectionParametersChecker;
        }

        public async Task Invoke(HttpContext context)
        {
            WebSocketRequestHandler httpContextConnectionProxy = new WebSocketRequestHandler(context, _externalProxyConnectionParametersChecker);

            // The resolver must also implement IWebSocketControllerResolver and return an object
            // assignable to T, or these casts throw InvalidCastException.
            await ((T)((IWebSocketControllerResolver)_webApiServerDependencyResolver).GetWebSocketControllerType(typeof(T))).AcceptSocketAsync(httpContextConnectionProxy);
        }
    }
}
