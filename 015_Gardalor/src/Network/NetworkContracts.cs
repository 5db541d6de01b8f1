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

    interface IConnectionFactory
    {
    }

    interface IPortRegistry : Gardalor.NetworkServer.IExternalProxyConnectionChecker
    {
        void SetPortClient(int port);
        void SetPortKestrelWebApiServer(int port);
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
