/*
 * Wraps a Kestrel web host that listens on all addresses at one port. Startup builds the pipeline,
 * and the resolver and proxy checker are registered as singletons so Startup and the middleware
 * can resolve them.
 */
using System;

using Microsoft.AspNetCore.Hosting;
using Gardalor.WebApiServer.Kestrel;
using Microsoft.Extensions.DependencyInjection;

namespace Gardalor.NetworkServer
{
    class WebApiServerHost
    {
        private IWebHost _webHost;
        /// <summary>
        /// Makes StopHost a no-op before Start, after a Start that threw, or on a second call.
        /// </summary>
        private bool _started;
        private readonly IWebApiDependencyResolver _webApiServerDependencyResolver;
        private readonly IExternalProxyConnectionChecker _externalProxyConnectionChecker;

        public WebApiServerHost(IWebApiDependencyResolver webApiServerDependencyResolver, IExternalProxyConnectionChecker externalProxyConnectionChecker)
        {
            if (webApiServerDependencyResolver == null)
                throw new ArgumentNullException(nameof(webApiServerDependencyResolver));

            _webApiServerDependencyResolver = webApiServerDependencyResolver;
            _externalProxyConnectionChecker = externalProxyConnectionChecker;
        }

        public void Start(int port)
        {
            // Build and Start run synchronously; if either throws, _started stays false.
            _webHost = new WebHostBuilder()
                .UseKestrel(options => options.ListenAnyIP(port))
                .ConfigureServices(ConfigureAdditionalServices)
                .UseStartup<Startup>()
                .Build();
            _webHost.Start();
            _started = true;
        }

        public void StopHost()
        {
            if (!_started)
                return;
            
            _webHost?.Dispose();
            _started = false;
        }

        private void ConfigureAdditionalServices(IServiceCollection serviceCollection)
        {
            // The instances given to the constructor are registered, so every request shares these
            // same objects.
            serviceCollection.AddSingleton(_webApiServerDependencyResolver);
            serviceCollection.AddSingleton(_externalProxyConnectionChecker);
        }
    }
}
