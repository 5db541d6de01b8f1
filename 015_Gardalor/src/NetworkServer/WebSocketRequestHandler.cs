/*
 * Wraps one HTTP request that is meant to become a WebSocket. The constructor takes a snapshot of
 * the headers, works out the client endpoint, and builds a ClientConnectionRequest from both.
 * IsOnline passes the query string to the external proxy checker. ProcessItemsAsync upgrades the
 * request and hands a WebSocketConnection to the controller action.
 */
using Gardalor.Network.WebSockets;
using Gardalor.Util;
using RequestProcessors;
using ServerCore;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Gardalor.NetworkServer
{
    class WebSocketRequestHandler : IMetadataProvider
    {
        private readonly HttpContext _context;
        private readonly IExternalProxyConnectionChecker _externalProxyConnectionChecker;
        private readonly IReadOnlyDictionary<string, string> _headers;
        private readonly ClientConnectionRequest _clientInfo;

        public WebSocketRequestHandler(HttpContext context, IExternalProxyConnectionChecker externalProxyConnectionChecker)
        {
            _context = context;
            _externalProxyConnectionChecker = externalProxyConnectionChecker;
            // Repeated headers are joined, so values "a" and "b" become "a, b". The dictionary
            // uses the default ordinal comparer, so lookups in Properties are case-sensitive,
            // unlike the request's own headers.
            _headers = _context.Request.Headers.ToDictionary(kvp => kvp.Key, kvp => string.Join(", ", kvp.Value));

            var remoteEndPoint = GetRemoteEndpoint(_context);
            var requestHashCode = _context.Request.GetHashCode();
            // Properties reads _headers, so that field must be assigned before this call.
            _clientInfo = ClientFactory.CreateClient(remoteEndPoint, requestHashCode, Properties);
        }

        public bool IsOnline
        {
            get
            {
            // Rebuilt on every read. Only the first value of each key is kept, so "?a=1&a=2"
            // yields a=1.
            var queryParameters = new Dictionary<string, string>();

            foreach (var kvp in _context.Request.Query)
            {
                var value = kvp.Value.FirstOrDefault();
                queryParameters.Add(kvp.Key, value);
            }

            return _externalProxyConnectionChecker.CheckConnection(queryParameters);
            }
        }

        public IReadOnlyDictionary<string, string> Properties => _headers;

        public ClientConnectionRequest ProviderInfo => _clientInfo;

        public async Task ProcessItemsAsync(Func<IWebSocketConnection, Task> controllerAction)
        {
            if (!_context.WebSockets.IsWebSocketRequest)
            {
                // Plain HTTP requests get 400 with a text body, and the controller action never
                // runs.
                _context.Response.StatusCode = 400;
                await _context.Response.WriteAsync("Websocket request is not valid");
                return;
            }

            var webSocket = await _context.WebSockets.AcceptWebSocketAsync();
            var context = new WebSocketConnection(webSocket);

            // Awaiting the action keeps the request open until the controller finishes with the
            // socket.
            await controllerAction(context);
        }

        private static IPEndPoint GetRemoteEndpoint(HttpContext context)
        {
            IPAddress remoteIpAddress;
            int remotePort;
            // When X-Forwarded-For is present, its first entry is used in place of the socket's
            // own address.
            var remoteIpAddressStrings = context.Request.Headers.GetCommaSeparatedValues("X-Forwarded-For");

            if(!remoteIpAddressStrings.Any())
            {
                remoteIpAddress = context.Connection.RemoteIpAddress;
                remotePort = context.Connection.RemotePort;
            }
            else
            {
                var remoteIpAddressString = remoteIpAddressStrings.First();
                // IPAddress.Parse throws FormatException if the host is not a literal address, and
                // that exception leaves the constructor.
                remoteIpAddress = IPAddress.Parse(UrlHelper.GetHostFromUrl(remoteIpAddressString));
                remotePort = UrlHelper.GetPortFromUrl(remoteIpAddressString, 8080);
            }

            return new IPEndPoint(remoteIpAddress, remotePort);
        }
    }
}
