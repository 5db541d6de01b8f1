using System;

using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace Gardalor.NetworkServer
{
    class WebApiServerHost
    {
        private IWebHost _webHost;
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

        public void StopHost()
        {
            if (!_started)
                return;
            
            _webHost?.Dispose();
            _started = false;
        }

        private void ConfigureAdditionalServices(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton(_webApiServerDependencyResolver);
            serviceCollection.AddSingleton(_externalProxyConnectionChecker);
        }
    }
}
