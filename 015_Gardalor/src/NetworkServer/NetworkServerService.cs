/*
 * Starts and stops two listeners: a TCP request server and a Kestrel web API host. Each listener
 * picks a port and records it in the port registry. Start requires a request processors factory to
 * be set first. It starts the TCP server, then the web API host. The secure-only flag can be set
 * before or after Start: a server created later reads it when it starts, and a running server is
 * switched on or off at once. Stop works even when Start never ran or failed partway.
 */
using System;
using System.Net.NetworkInformation;
using System.Linq;

using Gardalor.Config;
using Gardalor.Network;

namespace Gardalor.NetworkServer
{
    class NetworkServerService : AppServices.INetworkServer, IServerLifecycle
    {
        private readonly IAuthorizator _authorizator;
        private readonly IWebApiDependencyResolver _webApiServerDependencyResolver;
        private readonly IPortRegistry _macroscopIntegration;
        private readonly IConnectionFactory _connectionFactory;
        /// <summary>
        /// Null until StartClient assigns it, which is why Stop and SetOnlySecureConnectionsAllowed
        /// check for null before using it.
        /// </summary>
        private TcpNetworkServer _client;
        private WebApiServerHost _webApiServerHost;
        /// <summary>
        /// The value is handed to the TCP server only inside StartClient, so setting a new one
        /// afterwards does not change the server that is already running.
        /// </summary>
        private IRequestProcessorsFactory _requestProcessorsFactory;
        /// <summary>
        /// Volatile so that a write from one thread is seen fresh by StartClient or
        /// SetOnlySecureConnectionsAllowed running on another.
        /// </summary>
        private volatile bool _onlySecureConnectionsAllowed;

        public NetworkServerService(IAuthorizator authorizator, IWebApiDependencyResolver webApiServerDependencyResolver, IPortRegistry macroscopIntegration, IConnectionFactory connectionFactory)
        {
            _authorizator = authorizator;
            _webApiServerDependencyResolver = webApiServerDependencyResolver;
            _macroscopIntegration = macroscopIntegration;
            _connectionFactory = connectionFactory;
        }

        public IRequestProcessorsFactory GetRequestProcessorsFactory()
        {
            return _requestProcessorsFactory;
        }

        public void SetRequestProcessorsFactory(IRequestProcessorsFactory value)
        {
            _requestProcessorsFactory = value;
        }

        public void SetServerEnabled(bool enabled)
        {
            // Requires Start to have run, since _client is assigned only in StartClient.
            _client.SetEnabled(enabled);
        }

        /// <summary>
        /// The request server's connections are plain: while only secure connections are allowed
        /// it refuses them.
        /// </summary>
        public void SetOnlySecureConnectionsAllowed(bool onlySecure)
        {
            // The flag is stored before the server is touched, so a server that StartClient
            // creates later starts in the matching state; before Start only the flag changes.
            _onlySecureConnectionsAllowed = onlySecure;
            _client?.SetEnabled(!onlySecure);
        }

        public void Start(ServerStartOptions options)
        {
            if(GetRequestProcessorsFactory() == null)
                throw new GardalorException("RequestProcessorsFactory is null");

            // If the TCP server fails to start, the exception skips the web API host. A web API
            // failure is only logged, so Start can return normally with just the TCP server
            // running.
            StartClient(options);
            StartWebApiServer();
        }

        public void Stop()
        {
            // The null-conditional calls make Stop a no-op for any listener that was never
            // created.
            _client?.Disconnect();
            _webApiServerHost?.StopHost();
        }

        /// <summary>
        /// The request server (binary requests and HTTP requests to the registered processors) listens
        /// on the server's client port, the one its clients call (8080 by default); when none is given,
        /// or another program holds it, on the first free port of 8100..8999.
        /// </summary>
        private void StartClient(ServerStartOptions options)
        {
            // A positive requested port that is free is kept: 8080 free gives 8080. If that port
            // is held, or the requested port is 0 or negative, the first free port in the scan is
            // used, for example 8100.
            var port = options.GetPort() > 0 && !IsPortUsed(options.GetPort()) ? options.GetPort() : GetUnusedPort();
            // A fallback away from an explicitly requested port is logged, not thrown.
            if (options.GetPort() > 0 && port != options.GetPort())
                ErrorLogger.LogException(new UnusedPortNotFoundException("Port " + options.GetPort() + " is in use"), "Request server on port " + port);
            var client = this;
            var configurationClient = new TcpNetworkServer(port, options.GetGuid(), 
                "NetworkServer", _authorizator, (IExternalProxyConnectionChecker)_macroscopIntegration, _connectionFactory);
            configurationClient.SetRequestProcessorsFactory(GetRequestProcessorsFactory());
            configurationClient.SetEnabled(!_onlySecureConnectionsAllowed);
            // _client is assigned before Connect, so if Connect fails and the exception below is
            // thrown, Stop can still call Disconnect on this instance.
            client._client = configurationClient;
            // requests over the server's peer links (023) go to the same request processing
            var services = AppServices.ServiceHostFactory.GetInstance()?.GetServiceProvider();
            if (services != null && services.IsRegistered(typeof(CloudMergeUtilities.PeerConnection)))
                services.GetService<CloudMergeUtilities.PeerConnection>().SetMessageSink(configurationClient);
            // Only a successful Connect publishes the port to the registry.
            if(_client.Connect())
            {
                _macroscopIntegration.SetPortClient(port);
            }
            else
                throw new GardalorException("Can't started NetworkServer");
        }

        private void StartWebApiServer()
        {
            try
            {
                _webApiServerHost = new WebApiServerHost(_webApiServerDependencyResolver, _macroscopIntegration);
                // This scan runs after the request server has connected and is independent of the
                // port it chose.
                var port = GetUnusedPort();
                _webApiServerHost.Start(port);
                _macroscopIntegration.SetPortKestrelWebApiServer(port);
            }
            catch(Exception exception)
            {
                ErrorLogger.LogException(exception, "Can't started WebApiServer");
            }
        }

        private static bool IsPortUsed(int port)
        {
            // Looks at this machine's active TCP listeners on all addresses; a port is counted as
            // used if any listener has it.
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(listener => listener.Port == port);
        }

        private int GetUnusedPort()
        {
            var minPort = 8100;
            // The upper bound is exclusive, so 9000 itself is never returned.
            var maxPort = 9000;
            var listeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            var portUsed = listeners.Select(tcpListener => tcpListener.Port).ToList();

            for(var i = minPort; i < maxPort; ++i)
            {
                if(!portUsed.Contains(i))
                    return i;
            }

            throw new UnusedPortNotFoundException(string.Format("Unused port in range from {0} to {1} not found", minPort, maxPort));
        }
    }

    class UnusedPortNotFoundException : Gardalor.GardalorException
    {
        public UnusedPortNotFoundException()
        {
        }

        public UnusedPortNotFoundException(string message)
            : base(message)
        {
        }

        public UnusedPortNotFoundException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        protected UnusedPortNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
