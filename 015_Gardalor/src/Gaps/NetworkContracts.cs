using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

// Host contracts of the network layer that 015 uses and that no part defines; 015's own
// (the network server contract, its start options and request processors factory are 029's).
namespace Gardalor.Network
{
    interface IServerLifecycle
    {
        void Start(ServerStartOptions options);
        void Stop();
    }

    interface IAuthorizator
    {
    }

    interface IConnectionFactory
    {
    }

    interface IPortRegistry : Gardalor.NetworkServer.IExternalProxyConnectionChecker
    {
        void SetPortClient(int port);
        void SetPortKestrelWebApiServer(int port);
    }

    /// <summary>
    /// TCP request server: listens on its port while connected; connections are refused while disabled.
    /// </summary>
    class TcpNetworkServer
    {
        private readonly int _port;
        private TcpListener _listener;
        private volatile bool _enabled = true;
        private IRequestProcessorsFactory _requestProcessorsFactory;

        public TcpNetworkServer(int port, Guid guid, string name, IAuthorizator authorizator,
            Gardalor.NetworkServer.IExternalProxyConnectionChecker proxyChecker, IConnectionFactory connectionFactory)
        {
            _port = port;
        }

        public void SetRequestProcessorsFactory(IRequestProcessorsFactory factory)
        {
            _requestProcessorsFactory = factory;
        }

        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
        }

        public bool Connect()
        {
            try
            {
                _listener = new TcpListener(IPAddress.Loopback, _port);
                _listener.Start();
            }
            catch (SocketException)
            {
                return false;
            }
            Task.Run(AcceptLoop);
            return true;
        }

        public void Disconnect()
        {
            _listener?.Stop();
        }

        private async Task AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var client = await _listener.AcceptTcpClientAsync();
                    if (!_enabled)
                        client.Close();
                }
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
        }
    }
}

namespace Gardalor.NetworkServer
{
    interface IExternalProxyConnectionChecker
    {
        bool CheckConnection(IReadOnlyDictionary<string, string> parameters);
    }

    interface IWebApiDependencyResolver
    {
        IEnumerable<Type> GetImplementations(Type serviceType);
    }

    interface IWebSocketControllerResolver
    {
        object GetWebSocketControllerType(Type controllerType);
    }

    static class ErrorLogger
    {
        private static readonly Abstractions.ComponentLogger Logger = new Abstractions.ComponentLogger("NetworkServer");

        public static void LogException(Exception exception, string message)
        {
            Logger.Error(exception, message);
        }
    }
}
