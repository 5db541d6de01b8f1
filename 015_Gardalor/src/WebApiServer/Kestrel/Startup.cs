/*
 * Builds the Kestrel pipeline. It resolves the dependency resolver that WebApiServerHost
 * registered, enables WebSockets, and then maps the controller routes.
 */
using Gardalor.Network.WebSockets;
using Gardalor.NetworkServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Gardalor.WebApiServer.Kestrel
{
#pragma warning disable IDE0060 // Используйте все параметры.
    class Startup
#pragma warning restore IDE0060 // Используйте все параметры.
    {
        public void Configure(IApplicationBuilder app)
        {
            var webApiServerDependencyResolver = app.ApplicationServices.GetService<IWebApiDependencyResolver>();
            // Must come before the mapping so requests on the mapped branches can be upgraded.
            app.UseWebSockets();

            app.MapWebSocketControllers(webApiServerDependencyResolver);
        }
    }
}
