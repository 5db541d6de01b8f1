/*
 * Creates a new WebSocketConnectionController on each call for the given HTTP context, so requests
 * never share a controller.
 */
using Microsoft.AspNetCore.Http;
using ArchiveEpisodesAgent.ArchiveEpisodes;

namespace ArchiveEpisodesAgent.WebSockets.Factories
{
    public class WebSocketConnectionControllerFactory : IWebSocketConnectionControllerFactory
    {
        public WebSocketConnectionController Create(HttpContext httpContext)
        {
            return new WebSocketConnectionController();
        }
    }
}
