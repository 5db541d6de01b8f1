using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.ConfigProviding;
using Gardalor.Config.ConfigProviding;

namespace aXDAXIdGllOaXcuGlAAu
{
  /// <summary>
  /// The server's config service: it hands the network front end its request handler and tells
  /// the server of configs, availability and channel start/stop requests that arrive.
  /// </summary>
  public interface IServerConfigService
  {
    Gardalor.Network.IRequestProcessorsFactory GetRequestHandler();

    void SetConfigReceivedHandler(Action<SingleServerConfig> handler);

    void SetAvailabilityChangedHandler(Action<Gardalor.Common.AvailabilityStatus> handler);

    void SetStartChannelHandler(Action<Guid> handler);

    void SetStopChannelHandler(Action<Guid> handler);

    void UpdateLicense(LicParams licParams);
  }

  /// <summary>
  /// The server's multicast server (055 RequestProcessors.MulticastServer): it sends a multicast-enabled channel's stream
  /// to the channel's group while clients keep it alive (KeepAliveMulticastRequest), and stops it when they leave.
  /// </summary>
  public class MulticastServer : global::RequestProcessors.MulticastServer, AppServices.IStartable
  {
    public MulticastServer(AppServices.UpdateConfig updateConfig, IChannelsConfigReader channelsConfigReader, string name, string interfaceMacAddress,
      ICameraStreamSettingsProvider streamSettingsProvider)
      : base(new global::ServerCore.RequestContext(), channelsConfigReader, name, interfaceMacAddress, streamSettingsProvider)
    {
    }

    /// <summary>Nothing to take again: each stream reads its channel's multicast settings when it starts.</summary>
    public void Refresh()
    {
    }

    public void StopStream(Guid channelId, StreamTypes streamType) => RemoveFlowById(channelId, streamType);
  }

  /// <summary>
  /// The server's push agent (055 RequestProcessors.PushChannelManager): a push-to-cloud channel's agent links to the push
  /// server ("host:port") and streams the channel's frames to it when asked.
  /// </summary>
  public class PushAgent : global::RequestProcessors.PushChannelManager
  {
    public PushAgent(IChannelsConfigReader channelsConfigReader, string serverAddress, string login, string password)
      : base(channelsConfigReader, serverAddress, login, password)
    {
      ServerAddress = serverAddress;
    }

    public string ServerAddress { get; }

    public void AddChannel(Guid channelId) => StartChannel(channelId);

    public void RemoveChannel(Guid channelId) => StopChannel(channelId);
  }

  /// <summary>The server's update and network-drive actions, with the flags and factories they need.</summary>
  public class UpdateServices
  {
    public UpdateServices(ISingleServerConfigReader singleServerConfigReader, IEnableable serverFlag, AppServices.UpdateContext updateContext,
      AppServices.UpdateConfig updateConfig, IServerReserving serverReserving, AppServices.ExternalServices externalServices, ILicenseParametersReader licenseParametersReader)
    {
      SingleServerConfigReader = singleServerConfigReader;
      ServerFlag = serverFlag;
      ExternalServices = externalServices;
      LicenseParametersReader = licenseParametersReader;
    }

    public ISingleServerConfigReader SingleServerConfigReader { get; }

    public IEnableable ServerFlag { get; }

    public AppServices.ExternalServices ExternalServices { get; }

    public ILicenseParametersReader LicenseParametersReader { get; }
  }

  /// <summary>The server's own info: its state, as the beeper, the diagnostics and the notifiers read it.</summary>
  public class ServerInfoGetter : AppServices.IServerInfoSource
  {
    private readonly UpdateServices _services;

    public ServerInfoGetter(UpdateServices services)
    {
      _services = services;
    }

    /// <summary>The server's info now: id, name and version, licence and state (Ok until the server runs).</summary>
    public ServerStatusInfo GetServerStatusInfo()
    {
      var serverId = _services.SingleServerConfigReader.TryGetServerId();
      var server = _services.SingleServerConfigReader.TryGetSingleServerConfig()?.Config?.GetServerOrNull(serverId);
      return new ServerStatusInfo
      {
        ServerId = serverId,
        ServerName = server?.Name,
        ServerVersion = typeof(ServerInfoGetter).Assembly.GetName().Version.ToString(),
        LicenseParameters = _services.LicenseParametersReader?.LicenseParameters ?? new LicParams(),
        State = AppServices.ConfigLockHelper.IsRunning() ? AppServices.ConfigLockHelper.GetServerState() : ServerStates.Ok
      };
    }
  }

  public class ServerStatusInfo
  {
    public Guid ServerId { get; set; }
    public string ServerName { get; set; }
    public string ServerVersion { get; set; }
    public LicParams LicenseParameters { get; set; }
    public ServerStates State { get; set; }
  }

  public class ServerInfoAdapter : AppServices.IServerInfoSource
  {
    public ServerInfoAdapter(AppServices.IServerInfoSource source)
    {
      Source = source;
    }

    public AppServices.IServerInfoSource Source { get; }
  }

  public static class PlatformServices
  {
    public static AppServices.IPlatformInfo PlatformInfo { get; private set; }

    public static void Initialize(AppServices.IPlatformInfo platformInfo)
    {
      PlatformInfo = platformInfo;
    }
  }

  /// <summary>Starts the channel processors of the channels this server runs.</summary>
  public class ChannelProcessorsStarter
  {
    private readonly ICommonConfigController _commonConfigController;
    private readonly Guid _serverId;

    public ChannelProcessorsStarter(ICommonConfigController commonConfigController, AppServices.IEdiChannelDataController ediChannelDataController, Guid serverId)
    {
      _commonConfigController = commonConfigController;
      _serverId = serverId;
    }

    public void StartProcessors(AppServices.IChannelProcessors processors)
    {
      var config = _commonConfigController.GetCommonConfig();
      if (config == null)
        return;
      foreach (var channel in config.GetServerChannels(_serverId).Where(c => !c.IsDisabled))
        processors.StartChannelProcessor(channel);
    }
  }

  /// <summary>The RTSP server of the channels (started only when the settings enable it): 055's RtspServerHost on the settings' port.</summary>
  public class RtspServer
  {
    private readonly RequestProcessors.RtspServerHost _host;

    public RtspServer(AppServices.IRtspFrameSource frameSource, AppServices.IArchiveAccess archiveAccess, ServiceHosting.OnvifAuthorizator authorizator,
      IChannelsConfigReader channelsConfigReader, bool isMjpegEnabled, IServersConfigReader serversConfigReader, bool isDortevikIntegrationEnabled,
      Guid serverId, int port, int timeoutMs)
    {
      Port = port;
      _host = new RequestProcessors.RtspServerHost(new global::ServerCore.ArchiveFramesReceiverFabric(), new global::ServerCore.FrameDecodingService(), authorizator.Authorizator,
        channelsConfigReader, isMjpegEnabled, serversConfigReader, isDortevikIntegrationEnabled, serverId, port, timeoutMs);
    }

    public int Port { get; }

    public void Start()
    {
      AppServices.Logger.Info("RTSP server on port " + Port);
      _host.Start();
    }
  }
}
