using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;

namespace aXDAXIdGllOaXcuGlAAu
{
  /// <summary>
  /// The server's config service on its ports: the request handler of the network front end is the
  /// host's request processors; configs, availability and channel requests go to the server's handlers.
  /// </summary>
  public class ServerConfigService : IServerConfigService, Gardalor.ConfigProviding.IReplicationArchiveProvider
  {
    private readonly RequestHandler _requestHandler;
    private Action<SingleServerConfig> _configReceived;
    private Action<Gardalor.Common.AvailabilityStatus> _availabilityChanged;
    private Action<Guid> _startChannel;
    private Action<Guid> _stopChannel;

    public ServerConfigService(AppServices.ServerInfo2 ports, AppServices.RequestProcessorRegistry requestProcessors)
    {
      Ports = ports;
      _requestHandler = new RequestHandler(requestProcessors);
    }

    public AppServices.ServerInfo2 Ports { get; }

    public LicParams License { get; private set; }

    public Gardalor.Network.IRequestProcessorsFactory GetRequestHandler() => _requestHandler;

    public void SetConfigReceivedHandler(Action<SingleServerConfig> handler) => _configReceived = handler;

    public void SetAvailabilityChangedHandler(Action<Gardalor.Common.AvailabilityStatus> handler) => _availabilityChanged = handler;

    public void SetStartChannelHandler(Action<Guid> handler) => _startChannel = handler;

    public void SetStopChannelHandler(Action<Guid> handler) => _stopChannel = handler;

    public void UpdateLicense(LicParams licParams) => License = licParams;

    public void ReceiveConfig(SingleServerConfig config) => _configReceived?.Invoke(config);

    public void ChangeAvailability(Gardalor.Common.AvailabilityStatus status) => _availabilityChanged?.Invoke(status);

    public void StartChannel(Guid channelId) => _startChannel?.Invoke(channelId);

    public void StopChannel(Guid channelId) => _stopChannel?.Invoke(channelId);

    /// <summary>The request processors the modules registered on the host.</summary>
    public class RequestHandler : Gardalor.Network.IRequestProcessorsFactory
    {
      public RequestHandler(AppServices.RequestProcessorRegistry registry)
      {
        Registry = registry;
      }

      public AppServices.RequestProcessorRegistry Registry { get; }

      public System.Collections.Generic.IReadOnlyList<Type> GetRequestProcessorTypes() =>
        Registry?.GetRequestProcessorTypes() ?? (System.Collections.Generic.IReadOnlyList<Type>)new Type[0];
    }
  }

}

namespace App.Client
{
  public static class ServerConfigProviderExtensions
  {
    /// <summary>The server's config service on its ports (made once the ports are known).</summary>
    public static aXDAXIdGllOaXcuGlAAu.IServerConfigService CreateServerConfigService(this aXDAXIdGllOaXcuGlAAu.ServerConfigProvider provider, AppServices.ServerInfo2 ports) =>
      new aXDAXIdGllOaXcuGlAAu.ServerConfigService(ports, AppServices.ServiceHostFactory.GetInstance()?.GetRequestProcessors());
  }
}
