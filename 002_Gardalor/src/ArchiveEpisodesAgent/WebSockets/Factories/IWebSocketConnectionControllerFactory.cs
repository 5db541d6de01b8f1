/*
 * Declares a factory that creates a WebSocket connection controller for an incoming HTTP request.
 */
using Microsoft.AspNetCore.Http;

namespace ArchiveEpisodesAgent.WebSockets.Factories
{
    public interface IWebSocketConnectionControllerFactory
    {
        WebSocketConnectionController Create(HttpContext httpContext);
    }
}
