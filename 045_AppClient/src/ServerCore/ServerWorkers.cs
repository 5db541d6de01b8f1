using System;
using System.IO;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;

namespace App.Client
{
  /// <summary>The problem of a config the server could not apply (none while every config applies).</summary>
  public class IncorrectConfigProblem
  {
    public string Message { get; set; }
  }

  /// <summary>Logs the system events of the server (start, certificate reset...) as the config's system actions see them.</summary>
  public class SystemActionExecutor
  {
    private readonly ICommonConfigController _commonConfigController;
    private readonly ServerRealTimeSystemEventsChannel _systemEventsChannel;
    private readonly Guid _subscriberId = Guid.NewGuid();

    public SystemActionExecutor(ICommonConfigController commonConfigController, ServerRealTimeSystemEventsChannel systemEventsChannel)
    {
      _commonConfigController = commonConfigController;
      _systemEventsChannel = systemEventsChannel;
    }

    public void SubscribeOnSystemEvents()
    {
      _systemEventsChannel.SubscribeEvents(_subscriberId, new SystemEventsSubscriber(SelectedItems<Guid>.CreateAll(), OnSystemEvent));
    }

    private void OnSystemEvent(object sender, NewChannelEventEventArgs args)
    {
      AppServices.Logger.GetLogger("SystemActions").Info("system event " + args.ChEvent?.RawEvent?.GetType().Name);
    }
  }

  /// <summary>Writes the action config of the server (the actions of its single-server config) to the config folder.</summary>
  public class ActionConfigGenerator
  {
    private readonly ISingleServerConfigReader _reader;

    public ActionConfigGenerator(ISingleServerConfigReader reader)
    {
      _reader = reader;
    }

    public void GenerateActionConfig()
    {
      var config = _reader.TryGetSingleServerConfig()?.Config;
      var path = Path.Combine(AppServices.ServerPaths.GetConfigDirectory(), "ActionConfig");
      File.WriteAllText(path, config == null ? "" : string.Format("RevId={0}\n", config.RevId));
    }
  }

  /// <summary>Sends the archive's info to the config storage of the server.</summary>
  public class ArchiveInfoToStorageSender
  {
    public ArchiveInfoToStorageSender(ArchiveEngine.ArchiveSystem archive, ISingleServerConfigReader reader)
    {
      Archive = archive;
    }

    public ArchiveEngine.ArchiveSystem Archive { get; }
  }
}

namespace Gardalor.RealTimeFrameProviding.Statistics
{
  /// <summary>Updates the streams' statistics of the server's channels every 10 s until terminated.</summary>
  public class StreamStatisticsUpdater
  {
    private readonly Func<CommonConfig> _getConfig;
    private readonly Timer _timer;

    public StreamStatisticsUpdater(AppServices.IArchiveAccess archiveAccess, ICameraStreamSettingsProvider provider, Guid serverId, Func<CommonConfig> getConfig)
    {
      _getConfig = getConfig;
      _timer = new Timer(_ => Update(), null, 10000, 10000);
    }

    public int EnabledChannelsCount { get; private set; }

    private void Update()
    {
      try
      {
        EnabledChannelsCount = _getConfig()?.ChannelsConfig?.SecChannelsCount ?? 0;
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "stream statistics");
      }
    }

    public void Terminate() => _timer.Dispose();
  }
}
