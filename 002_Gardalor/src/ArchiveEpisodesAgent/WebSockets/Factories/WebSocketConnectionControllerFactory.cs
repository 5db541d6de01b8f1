/*
 * Creates a WebSocketConnectionController for an incoming HTTP request by resolving it from the
 * Autofac scope. The request's HttpContext is supplied as a typed parameter, and the container
 * fills in the controller's other dependencies.
 */
using ArchiveEpisodesAgent.ArchiveEpisodes;
using Autofac;
using Microsoft.AspNetCore.Http;

namespace ArchiveEpisodesAgent.WebSockets.Factories
{
    public class WebSocketConnectionControllerFactory : IWebSocketConnectionControllerFactory
    {
        private readonly ILifetimeScope _scope;
        private readonly IArchiveServiceConnectionFactory _archiveServiceConnectionFactory;

        public WebSocketConnectionControllerFactory(
            ILifetimeScope scope, 
            IArchiveServiceConnectionFactory archiveServiceConnectionFactory)
        {
            _scope = scope;
            _archiveServiceConnectionFactory = archiveServiceConnectionFactory;
        }

        public WebSocketConnectionController Create(HttpContext httpContext)
        {
            // Every call resolves a fresh controller bound to the given HttpContext.
            var controller = _scope.Resolve<WebSocketConnectionController>(
                new TypedParameter(typeof(HttpContext), httpContext)
            );
            return controller;
        }
    }
}
