/*
 * Creates a WebSocket connection controller from an incoming HTTP request context.
 */
using Microsoft.AspNetCore.Http;

namespace ArchiveEpisodesAgent.WebSockets.Factories
{
    public interface IWebSocketConnectionControllerFactory
    {
        WebSocketConnectionController Create(HttpContext httpContext);
    }
}
