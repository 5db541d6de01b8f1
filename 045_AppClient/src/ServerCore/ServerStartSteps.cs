extern alias a010;
using System;
using AppServices;

namespace App.Client
{
  /// <summary>
  /// The host's start sequence over the server core's start steps (WrappedCommandHandler): run as the
  /// late start service at the end of StartServer, and again after each config apply (the core raises
  /// Started at the end of every ReinitializeServer). Each step takes its own first-start or
  /// config-change branch (the opened archive's replication setting is restored on the first);
  /// the two timers start again, as StopChangedChannels stops them. Before the archive opens, the
  /// server core becomes the archive engine's host (its events and settings).
  /// </summary>
  public class ServerStartSteps : ILateStartService
  {
    private readonly WrappedCommandHandler _handler;
    private readonly a010::EventUtilities.IServerConfigProviderSource _configStorage;
    private readonly Gardalor.PluginHosting.PluginRegistry _plugins;
    private bool _started;

    public ServerStartSteps(WrappedCommandHandler handler)
    {
      _handler = handler;
    }

    /// <summary>The server's start with its config storage (010), started once on the server's ports.</summary>
    public ServerStartSteps(WrappedCommandHandler handler, a010::EventUtilities.IServerConfigProviderSource configStorage) : this(handler)
    {
      _configStorage = configStorage;
    }

    /// <summary>... and the plug-ins, whose saveable event types the archive engine (014's ConfigHub) stores.</summary>
    public ServerStartSteps(WrappedCommandHandler handler, a010::EventUtilities.IServerConfigProviderSource configStorage,
      Gardalor.PluginHosting.PluginRegistry plugins) : this(handler, configStorage)
    {
      _plugins = plugins;
    }

    public void Start()
    {
      Logger.Info("Server start: late services");
      if (!_started && _handler is ServerApplication core)
        ArchiveCommon.ArchiveTimeSourceProvider.SetCore(new ArchiveEngine.ArchiveHostCore(core));
      if (!_started && _plugins != null)
        Logger.Info("Archive: saveable event types of the plug-ins: " + ArchiveCommon.ConfigHub.GetInstance().RegisterSaveable(_plugins.EventTypes));
      RunSteps();
      if (!_started && _handler is ServerApplication server)
        server.Started += (sender, args) => RunSteps();
      if (!_started)
        StartConfigStorage();
      _started = true;
    }

    /// <summary>
    /// The config storage on the ports the network server took (Config/netports: request port, web API
    /// port); the storage is reached at the request port. The server's channels follow its reserve monitor.
    /// </summary>
    private void StartConfigStorage()
    {
      if (_configStorage == null)
        return;
      try
      {
        var ports = System.IO.File.ReadAllText(NetworkFrontEndHost.PortsFilePath).Split(' ');
        // the server's own SSL port (the second netports number is the web API's, which the config's server does not name)
        var provider = _configStorage.Create(new a010::AppEnvironment.IServerPorts(int.Parse(ports[0]), (_handler as ServerApplication)?.Ports.GetSslPort() ?? int.Parse(ports[1])));
        (ServiceHostFactory.GetInstance()?.GetServiceProvider()?.GetService<IChannelsManager>() as ChannelsManager)?.FollowReservation(provider);
        // The storage's synchronizer follows the server core's state and hands the revisions it pulls to the server's config apply.
        if (ServiceHostFactory.GetInstance()?.GetServiceProvider()?.GetService<aXDAXIdGllOaXcuGlAAu.ServerConfigProvider>() is ServerStatePublisher state)
        {
          state.Changed += provider.SetCurrentState;
          provider.SetCurrentState(state.State);
        }
        if (_handler is ServerApplication server)
          provider.AddServerConfigChanged(server.ReceiveStorageConfig);
        Logger.Info("Config storage started on port " + ports[0]);
      }
      catch (Exception ex)
      {
        Logger.LogException(ex, "Starting the config storage failed.");
      }
    }

    private void RunSteps()
    {
      _handler.LoadServerSettings();
      _handler.ConnectNetworkDrives();
      _handler.InitializeArchive();
      (_handler as ServerApplication)?.RestoreArchiveConfigIfNeeded();
      _handler.StartArchiveRecording();
      _handler.StartChannels();
      _handler.StartExternalServices();
      _handler.StartInitCounterResetTimer();
      _handler.StartArchiveCounters();
    }
  }
}
