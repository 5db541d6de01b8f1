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
    private bool _started;

    public ServerStartSteps(WrappedCommandHandler handler)
    {
      _handler = handler;
    }

    public void Start()
    {
      Logger.Info("Server start: late services");
      if (!_started && _handler is ServerApplication core)
        ArchiveCommon.ArchiveTimeSourceProvider.SetCore(new ArchiveEngine.ArchiveHostCore(core));
      RunSteps();
      if (!_started && _handler is ServerApplication server)
        server.Started += (sender, args) => RunSteps();
      _started = true;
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
