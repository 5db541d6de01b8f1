using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using AppServices;
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using Gardalor.ConfigProviding.Requests.Server.ArchiveInfo;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Security;
using ServerCore;

namespace App.Client
{
  /// <summary>
  /// The services the server core (ServerApplication.ConfigureServices) resolves and no other part
  /// registers: config readers and settings storage, the real-time channels, the archive's
  /// neighbours, diagnostics, ports, certificates and the start hooks.
  /// </summary>
  public class ServerCoreModule : HostModule
  {
    public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
    {
    }

    public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
    {
      var configReader = new ServerConfigReader();
      services.AddInstance<ISingleServerConfigReader>(configReader);
      services.AddInstance<aXDAXIdGllOaXcuGlAAu.IServerSettingsStorage>(configReader);
      services.AddInstance<IServerConfigWriter>(configReader);
      services.AddSingleton<IChannelsConfigReader, ChannelsConfigReader>();
      services.AddSingleton<Gardalor.Network.IConnectionFactory, NetworkFrontEndHost>();
      services.AddSingleton<Gardalor.Network.IPortRegistry, NetworkFrontEndHost>();
      services.AddSingleton<Gardalor.NetworkServer.IWebApiDependencyResolver, NetworkFrontEndHost>();
      // The real-time channels controller is 040's (its RealTimeFrameModule); the engine's archive-events reader and the servers of the config for it.
      services.AddSingleton<HostHelpers.IArchiveEventsReaderFactory, ArchiveEventsReaderFactory>();
      services.AddSingleton<IMultiServerConfigReader, Gardalor.Config.MultiServerConfigReader>();
      services.AddSingleton<aXDAXIdGllOaXcuGlAAu.ServerConfigProvider, ServerStatePublisher>();
      services.AddSingleton<IDiagnosticsService, DiagnosticsHost>();
      services.AddSingleton<IReplicationService, ReplicationService>();
      services.AddSingleton<IFrameProviderService, FrameProviderService>();
      services.AddSingleton<IThinningRulesProvider, ThinningRulesProvider>();
      services.AddSingleton<ISslCertificateManager, SslCertificateManager>();
      services.AddSingleton<IPortsPublisher, PortsPublisher>();
      services.AddSingleton<IDatabasePasswordProvider, DatabasePasswordProvider>();
      services.AddSingleton<IWebServer, WebServer>();
      services.AddSingleton<IEarlyStartService, StartLogger>();
      services.AddSingleton<ILateStartService, ServerStartSteps>();
      services.AddSingleton<IExternalDataSync, ExternalDataSync>();
      services.AddSingleton<IBotService, ConfigFollowers>();
      // The peer-to-peer service is 023's PeerToPeerController (its module registers it).
      services.AddSingleton<Abstractions.IProcessorsRegistry, ProcessorsRegistry>();
      // Contracts with no member the server calls: one plain holder each.
      services.AddSingleton<IPlatformInfo, PlatformInfo>();
      services.AddSingleton<IArchiveAccess, ServerParts>();
      services.AddSingleton<IClientNotifier, ServerParts>();
      services.AddSingleton<IEventArchive, ServerParts>();
      services.AddSingleton<IRtspFrameSource, ServerParts>();
      services.AddSingleton<IDeviceRegistry, ServerParts>();
      services.AddSingleton<IEdiChannelDataController, ServerParts>();
      services.AddSingleton<IArchiveLocator, ServerParts>();
      services.AddSingleton<IServerForChannelResolver, ServerParts>();
      services.AddSingleton<Abstractions.IItemActionFactory, ServerParts>();
      services.AddSingleton<IConfigActionFactory, ServerParts>();
      services.AddSingleton<Abstractions.IDiagnosticCompositesFactory, ServerParts>();
      services.AddSingleton<IServersConfigReader, CommonConfigServersReader>();
      services.AddSingleton<IAuthorizator, ActiveDirectoryAuth.DirectoryAuthorizator>();   // the config's sign-in; directory users through 022
      services.AddSingleton<aXDAXIdGllOaXcuGlAAu.IClusterMonitor, ServerParts>();
    }
  }

  /// <summary>The server's config file (the single-server config) and its settings file, ServerSettings.xml, in the config folder.</summary>
  public class ServerConfigReader : SingleServerConfigReader, IServerSettingsSource, aXDAXIdGllOaXcuGlAAu.IServerSettingsStorage, IServerConfigWriter
  {
    public void WriteConfig(SingleServerConfig config)
    {
      Directory.CreateDirectory(Path.GetDirectoryName(GetPath()));
      Save(config, GetPath());
    }

    public const string SettingsFileName = "ServerSettings.xml";
    private static readonly XmlSerializer SettingsSerializer = new XmlSerializer(typeof(ServerSettings));

    /// <summary>One reader or writer of the settings file at a time: the file can't be written while this process reads it.</summary>
    private static readonly object SettingsFileLock = new object();

    private static string SettingsPath => Path.Combine(ServerPaths.GetConfigDirectory(), SettingsFileName);

    public ServerSettings TryGetServerSettings()
    {
      try
      {
        lock (SettingsFileLock)
        {
          if (!File.Exists(SettingsPath))
            return null;
          using (var stream = File.OpenRead(SettingsPath))
            return (ServerSettings)SettingsSerializer.Deserialize(stream);
        }
      }
      catch (Exception ex)
      {
        Logger.LogException(ex, "Reading the server settings " + SettingsPath + " failed.");
        return null;
      }
    }

    public void Save(ServerSettings settings)
    {
      Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
      lock (SettingsFileLock)
        using (var stream = File.Create(SettingsPath))
          SettingsSerializer.Serialize(stream, settings);
    }

    public ServerSettings CreateDefaultSettings(SslCertificate certificate)
    {
      var settings = ServerSettings.GetDefaultServerSettings(Environment.ProcessorCount);
      settings.SslCertificate = certificate;
      return settings;
    }

    public Guid GenerateServerId() => Guid.NewGuid();
  }

  /// <summary>The channels of the common config the config controller holds.</summary>
  public class ChannelsConfigReader : IChannelsConfigReader
  {
    private readonly ICommonConfigController _controller;

    public ChannelsConfigReader(ICommonConfigController controller)
    {
      _controller = controller;
    }

    public IEnumerable<SecChannel> SecChannels =>
      (IEnumerable<SecChannel>)_controller.GetCommonConfig()?.ChannelsConfig.SecChannels ?? new List<SecChannel>();

    public ChannelFullConfig FindChannelConfig(Guid channelId)
    {
      var config = _controller.GetCommonConfig();
      var channel = config?.ChannelsConfig.GetChannel(channelId);
      return channel == null ? null : new ChannelFullConfig { ChDef = channel, Bindings = config.TryGetBindings(channelId) };
    }
  }

  /// <summary>Tells the server's info each new state (the state keeper publishes through it).</summary>
  public class ServerStatePublisher : aXDAXIdGllOaXcuGlAAu.ServerConfigProvider, aXDAXIdGllOaXcuGlAAu.IServerStatePublisher
  {
    public ServerStates State { get; private set; }

    /// <summary>Raised with each new state (the config storage's synchronizer follows it).</summary>
    public event Action<ServerStates> Changed;

    public aXDAXIdGllOaXcuGlAAu.IServerStatePublisher GetStatePublisher() => this;

    public void PublishState(ServerStates state)
    {
      State = state;
      Logger.Info("Server state: " + state);
      Changed?.Invoke(state);
    }
  }

  public class ReplicationService : IReplicationService
  {
    private readonly Dictionary<Guid, Gardalor.Archiving.ArchiveServerInfo> _infos = new Dictionary<Guid, Gardalor.Archiving.ArchiveServerInfo>();

    private readonly Dictionary<Guid, ArchiveCommon.IArchiveSyncTarget> _tasks = new Dictionary<Guid, ArchiveCommon.IArchiveSyncTarget>();
    private Func<CommonConfig> _getCommonConfig;
    private System.Threading.Timer _timer;

    public Guid ServerId { get; private set; }

    /// <summary>The archive the replicated frames go into (the server's).</summary>
    public Func<ArchiveStorage.ArchiveManager> Archive { get; set; } = ServerCoreAccessor.GetArchiveService;

    public void Start(Guid serverId, Func<CommonConfig> getCommonConfig, IArchiveInfoRequestCreator archiveInfoRequestCreator)
    {
      ServerId = serverId;
      _getCommonConfig = getCommonConfig;
      Logger.Info("Replication started for server " + serverId);
      _timer = new System.Threading.Timer(_ => Refresh(), null, 0, 30000);
    }

    /// <summary>
    /// Per channel the config replicates to this server: the archive info of its own server (the peer), and one
    /// replication task fed by the peer's archive frames; a channel that left the config ends its task.
    /// </summary>
    private void Refresh()
    {
      try
      {
        var config = _getCommonConfig();
        if (config == null)
          return;
        var channels = config.GetReplicationChannels(ServerId);
        lock (_tasks)
        {
          foreach (var gone in _tasks.Keys.Where(id => channels.All(c => c.Id != id)).ToList())
          {
            _tasks[gone].Dispose();
            _tasks.Remove(gone);
          }
          foreach (var channel in channels)
          {
            var peer = config.GetServerByChannel(channel.Id);
            if (peer == null)
              continue;
            var info = PeerFrames.Ask(peer, new ArchiveServerInfoRequest { AuthInfo = PeerFrames.Auth(ServerId) }).OfType<Gardalor.Archiving.ArchiveServerInfo>().FirstOrDefault();
            if (info != null)
              lock (_infos)
                _infos[peer.Id] = info;
            if (_tasks.ContainsKey(channel.Id))
              continue;
            var archive = Archive();
            var stream = archive.CreateArchiveTask(Gardalor.NewArchive.ArchiveTypes.Video, channel.Id);
            var task = archive.CreateReplicationTask(channel.Id, stream, Gardalor.NewArchive.ArchiveTypes.Video, config.GetReplicationSheduler(ServerId));
            task.InitializeSync(new LocalArchive(archive, channel.Id), new StreamWriter(stream), new PeerFrames(peer, channel.Id, ServerId), Guid.NewGuid());
            task.StartSync();
            _tasks[channel.Id] = task;
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException(ex, "Replication");
      }
    }

    /// <summary>The last frame this archive holds of the channel (replication goes on from there).</summary>
    private class LocalArchive : ArchiveStorage.ArchiveInfo
    {
      private readonly ArchiveStorage.ArchiveManager _archive;
      private readonly Guid _channelId;

      public LocalArchive(ArchiveStorage.ArchiveManager archive, Guid channelId)
      {
        _archive = archive;
        _channelId = channelId;
      }

      public override DateTime? GetLastTimeFrame() =>
        _archive.GetArchiveCollection().GetLastFrameTime(_channelId, Gardalor.NewArchive.ArchiveTypes.Video, Gardalor.NewArchive.MediaTypes.Frames);
    }

    private class StreamWriter : ArchiveStorage.ArchiveWriter
    {
      private readonly ArchiveCommon.ArchiveFramesStream _stream;

      public StreamWriter(ArchiveCommon.ArchiveFramesStream stream) => _stream = stream;

      public override bool CheckSupportCount() => true;

      public override void AddFrames(RawFrameWrapper[] frames)
      {
        foreach (var frame in frames)
          _stream.TryArchiveFrame(frame);
      }
    }

    /// <summary>The peer's archive frames of the channel from a time on: its archive frames request over its request port.</summary>
    private class PeerFrames : ArchiveStorage.ExternalFramesReceiver
    {
      private readonly SecServer _peer;
      private readonly Guid _channelId;
      private readonly Guid _serverId;

      public PeerFrames(SecServer peer, Guid channelId, Guid serverId)
      {
        _peer = peer;
        _channelId = channelId;
        _serverId = serverId;
      }

      public static Gardalor.AuthInfo Auth(Guid serverId) => new Gardalor.AuthInfo { UserName = serverId.ToString(), UserType = Gardalor.UserType.RemoteServer };

      /// <summary>The objects the peer answers the request with (none when it can't be reached); an exception it sends is thrown.</summary>
      public static IEnumerable<object> Ask(SecServer peer, Gardalor.ClientServer.ServerRequest request)
      {
        using (var client = new System.Net.Sockets.TcpClient(peer.Ip, peer.Port))
        using (var stream = client.GetStream())
        {
          client.ReceiveTimeout = 60000;
          Gardalor.Network.RequestFraming.WriteObject(stream, request);
          while (Gardalor.Network.RequestFraming.TryReadObject(stream, out var obj))
            yield return obj is Exception ex ? throw ex : obj;
        }
      }

      public override void GoToTime(DateTime time)
      {
        var request = new ArchiveFramesRequest
        {
          AuthInfo = Auth(_serverId), ChannelId = _channelId, MaxBufferedVideoFrames = 8, ArchiveType = Gardalor.NewArchive.ArchiveTypes.Video,
          ReceiverParams = new Gardalor.Archiving.ArchiveFramesReceiverParams(Guid.NewGuid(), _channelId, new Gardalor.Archiving.FrameLink(_channelId, time, null), null,
            Guid.NewGuid(), true, 1.0, false, false, false, false, Gardalor.NewArchive.SearchTypes.Nearest, true)
        };
        Task.Run(() =>
        {
          try
          {
            // A frame's bytes are not serialized with it: the peer sends them as a byte[] after the frame's link.
            RawFrameWrapper frame = null;
            foreach (var answer in Ask(_peer, request))
            {
              if (answer is byte[] bytes && frame?.Frame != null)
                frame.Frame.UndecodedRefData = new ArchiveKeys.ChunkBytes(bytes);
              if (!(answer is RawFrameWrapper next))
                continue;
              if (frame != null)
                RaiseReceivedFrame(frame);
              frame = next;
            }
            if (frame != null)
              RaiseReceivedFrame(frame);
          }
          catch (Exception ex)
          {
            Logger.LogException(ex, "Replication from " + _peer.Name);
          }
          RaiseSyncEndArchive();
        });
      }

      public override void GetFramesReceiver()
      {
      }
    }

    public Dictionary<Guid, Gardalor.Archiving.ArchiveServerInfo> GetReplicationServerInfos()
    {
      lock (_infos)
        return new Dictionary<Guid, Gardalor.Archiving.ArchiveServerInfo>(_infos);
    }
  }

  /// <summary>The raw frames of the channels through the factory of the current config.</summary>
  public class FrameProviderService : IFrameProviderService
  {
    public IFrameProvider CreateFrameProvider(FrameProviderFactoryBase factory) => new FrameProvider(factory);

    private class FrameProvider : IFrameProvider, IDisposable
    {
      public FrameProvider(FrameProviderFactoryBase factory)
      {
        Factory = factory;
      }

      public FrameProviderFactoryBase Factory { get; private set; }

      public void Dispose() => Factory = null;
    }
  }

  /// <summary>The server's thinning rules: thinning on (the channels' own rules apply).</summary>
  public class ThinningRulesProvider : IThinningRulesProvider
  {
    public ArchiveCommon.ArchiveOptions GetThinningRules() => new ArchiveCommon.ArchiveOptions();
  }

  /// <summary>SSL runs only with a certificate in the settings; none is made here.</summary>
  public class SslCertificateManager : ISslCertificateManager
  {
    private Action<SslCertificate> _resetHandler;
    private SslCertificate _certificate;

    public bool InitializeSsl(ServerSettings settings, int sslPort)
    {
      _certificate = settings?.SslCertificate;
      var enabled = _certificate != null && sslPort > 0;
      Logger.Info("SSL " + (enabled ? "on port " + sslPort : "off: no certificate in the server settings"));
      return enabled;
    }

    public SslCertificate GetCertificate() => _certificate;

    public void SetCertificateResetHandler(Action<SslCertificate> handler) => _resetHandler = handler;
  }

  /// <summary>Writes the server's ports to the file "ports" in the config folder (port, SSL port).</summary>
  public class PortsPublisher : IPortsPublisher
  {
    public void SetPorts(ServerInfo2 ports)
    {
      var path = Path.Combine(ServerPaths.GetConfigDirectory(), "ports");
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.WriteAllText(path, ports.GetPort() + " " + ports.GetSslPort());
    }
  }

  /// <summary>The archive database's password: from the file DB_CONFIG names (the platform layer's provider, 022), else the GARDALOR_FIREBIRD_PASSWORD environment variable when set.</summary>
  public class DatabasePasswordProvider : IDatabasePasswordProvider
  {
    private readonly PluginContracts.IDbPasswordProvider _platform;

    public DatabasePasswordProvider(PluginContracts.IDbPasswordProvider platform) => _platform = platform;

    public bool TryGetPassword(out string password)
    {
      if (_platform is m7PtxAxH3O98Jrwsbct.PasswordProviderBase dbConfig && dbConfig.TryGetPassword(out password))
        return true;
      password = Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD");
      return !string.IsNullOrEmpty(password);
    }
  }

  /// <summary>The web API's request handler (the network front end serves it).</summary>
  public class WebServer : IWebServer
  {
    public Gardalor.Network.IRequestProcessorsFactory Handler { get; private set; }

    public void SetRequestHandler(Gardalor.Network.IRequestProcessorsFactory handler) => Handler = handler;
  }

  public class StartLogger : IEarlyStartService
  {
    public void Start()
    {
      Logger.Info("Server start: early services");
    }
  }

  public class ExternalDataSync : IExternalDataSync
  {
    public bool Running { get; private set; }

    public void Start() => Running = true;

    public void Stop() => Running = false;
  }

  /// <summary>The bot service follows the config: no bot is configured here, so it only logs the revision (peer-to-peer: 023's controller).</summary>
  public class ConfigFollowers : IBotService, IPeerToPeerService
  {
    public Task UpdateConfigAsync(CommonConfig config)
    {
      Logger.Info("Bot service: config " + config?.RevId);
      return Task.FromResult(0);
    }

    public Task UpdateSettingsAsync(CommonConfig config)
    {
      Logger.Info("Peer-to-peer: config " + config?.RevId);
      return Task.FromResult(0);
    }
  }

  public class ProcessorsRegistry : Abstractions.IProcessorsRegistry
  {
    private readonly TemperatureProcessorsRegistry _temperatureProcessors = new TemperatureProcessorsRegistry();

    public object GetTemperatureProcessors() => _temperatureProcessors;
  }

  public class PlatformInfo : IPlatformInfo
  {
    public PlatformID Platform => Environment.OSVersion.Platform;
  }

  /// <summary>The server's parts whose contracts have no member the server calls yet.</summary>
  public class ServerParts : IArchiveAccess, IClientNotifier, IEventArchive, IRtspFrameSource, IDeviceRegistry, IEdiChannelDataController,
    IArchiveLocator, IServerForChannelResolver, Abstractions.IItemActionFactory, IConfigActionFactory, Abstractions.IDiagnosticCompositesFactory,
    aXDAXIdGllOaXcuGlAAu.IClusterMonitor
  {
  }
}
