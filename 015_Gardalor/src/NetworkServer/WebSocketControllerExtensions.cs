/*
 * Maps every IWebSocketController implementation the resolver reports onto its routes. Each
 * WebSocketRouteAttribute adds a branch that runs KestrelWebSocketControllerMiddleware closed over
 * that controller type. A controller without the attribute makes startup throw.
 */
using Gardalor.Network.WebSockets;
using Gardalor.WebApiServer.Kestrel;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;

namespace Gardalor.NetworkServer
{
    static class WebSocketControllerExtensions
    {
        public static void MapWebSocketControllers(this IApplicationBuilder app, IWebApiDependencyResolver webApiServerDependencyResolver)
        {
            var webSocketControllerTypes = webApiServerDependencyResolver.GetImplementations(typeof(IWebSocketController));

            foreach (var webSocketControllerType in webSocketControllerTypes)
            {
                // Inherit is true, so a route declared on a base class also counts for a derived
                // controller.
                var attributes = webSocketControllerType.GetCustomAttributes(typeof(WebSocketRouteAttribute), true);

                if (attributes.Length == 0)
                {
                    throw new InvalidOperationException(
                        $"{webSocketControllerType.Name} type must have attribute of IWebSocketRouteInfo for mapping");
                }

                // One closed middleware type is built per controller and shared by all of its
                // routes.
                var middleware = typeof(KestrelWebSocketControllerMiddleware<>).MakeGenericType(webSocketControllerType);
                foreach (WebSocketRouteAttribute webSocketRoute in attributes.Cast<WebSocketRouteAttribute>())
                {
                    // A route of "/events" maps to "/webapi/events". Map branches on that path
                    // prefix and strips it before the middleware runs.
                    var routeName = "/webapi" + webSocketRoute.GetRoute();
                    app.Map(routeName, builder =>
                    {
                        builder.UseMiddleware(middleware);
                    });
                }
            }
        }
    }
}
