using System;

namespace Gardalor.Network.WebSockets
{
    /// <summary>A WebSocket controller the server's web API maps (015 WebSocketControllerExtensions).</summary>
    public interface IWebSocketController
    {
    }

    /// <summary>The route a WebSocket controller is mapped at, under /webapi.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class WebSocketRouteAttribute : Attribute
    {
        private readonly string _route;

        public WebSocketRouteAttribute(string route)
        {
            _route = route;
        }

        public string GetRoute()
        {
            return _route;
        }
    }
}
