using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppServices;

namespace App.Client
{
  /// <summary>
  /// What the network front end (015) asks of its host: the ports it took (written to the file
  /// "netports" in the config folder: request server port, web API port), the proxy check, the
  /// web API's controllers (the WebSocket controllers beside their 055 base; none exists yet) and the connection hook.
  /// </summary>
  internal class NetworkFrontEndHost : Gardalor.Network.IConnectionFactory, Gardalor.Network.IPortRegistry,
    Gardalor.NetworkServer.IWebApiDependencyResolver, Gardalor.NetworkServer.IWebSocketControllerResolver
  {
    public const string PortsFileName = "netports";
    private int _clientPort;
    private int _webApiPort;

    public static string PortsFilePath => Path.Combine(ServerPaths.GetConfigDirectory(), PortsFileName);

    public void SetPortClient(int port)
    {
      _clientPort = port;
      WritePorts();
    }

    public void SetPortKestrelWebApiServer(int port)
    {
      _webApiPort = port;
      WritePorts();
      Logger.Info("Web API on port " + port);
    }

    private void WritePorts()
    {
      Directory.CreateDirectory(Path.GetDirectoryName(PortsFilePath));
      File.WriteAllText(PortsFilePath, _clientPort + " " + _webApiPort);
    }

    /// <summary>No external proxy is configured here: a proxied connection is refused.</summary>
    public bool CheckConnection(IReadOnlyDictionary<string, string> parameters) => false;

    public IEnumerable<Type> GetImplementations(Type serviceType) =>
      typeof(Gardalor.Network.WebSockets.WebSocketController).Assembly.GetTypes()
        .Where(t => !t.IsAbstract && !t.IsInterface && serviceType.IsAssignableFrom(t));

    /// <summary>A new controller for each WebSocket request (the web API's middleware asks it per request).</summary>
    public object GetWebSocketControllerType(Type controllerType) => Activator.CreateInstance(controllerType);
  }
}
