using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;

namespace App.Client
{
  /// <summary>The system info the action factories read (machine, OS).</summary>
  public interface ISystemInfoProvider
  {
    string GetMachineName();
  }

  public class SystemInfoProvider : ISystemInfoProvider
  {
    public string GetMachineName() => Environment.MachineName;
  }
}

namespace AppServices
{
  public static class ServerErrorChecker
  {
    /// <summary>True when the server's state is an error state (licence, archive, config).</summary>
    public static bool IsErrorState(aXDAXIdGllOaXcuGlAAu.ServerStatusInfo info) =>
      info.State == ServerStates.LicenseError || info.State == ServerStates.ArchiveError || info.State == ServerStates.IncorrectConfig;
  }
}

namespace App.Client
{
  public enum PlatformDisabledFeatures
  {
    ArchAdminWaitingWhileUpdate
  }

  /// <summary>The features this platform turns off for a server: none on this platform.</summary>
  public static class PlatformDisabledFeatureChecker
  {
    public static bool IsFeatureDisabled(PlatformDisabledFeatures feature, SecServer server) => false;
  }

  /// <summary>Moves the server's config files from the old location (the program folder) to the config folder.</summary>
  public static class ConfigFilesMigrator
  {
    public static void MoveConfigFiles()
    {
      var legacy = AppServices.ServerPaths.LegacyConfigDirectory;
      var current = AppServices.ServerPaths.GetConfigDirectory();
      if (string.Equals(Path.GetFullPath(legacy), Path.GetFullPath(current), StringComparison.Ordinal))
        return;
      Directory.CreateDirectory(current);
      foreach (var name in new[] { "ServerId", "Current.CmnConf" })
      {
        var from = Path.Combine(legacy, name);
        var to = Path.Combine(current, name);
        if (File.Exists(from) && !File.Exists(to))
          File.Move(from, to);
      }
    }
  }

  /// <summary>The host of the config's actions: it reads the common config they act on.</summary>
  public static class ActionHostFactory
  {
    public static ICommonConfigController Controller { get; private set; }

    public static void Initialize(ICommonConfigController controller)
    {
      Controller = controller;
    }
  }

  /// <summary>The scheduled tasks of the analytics of a config, compared on each config change.</summary>
  public class AnalyticScheduledTasksProvider
  {
    private readonly CommonConfig _config;

    public AnalyticScheduledTasksProvider(CommonConfig config)
    {
      _config = config;
    }

    public List<Guid> GetTasks() =>
      _config.ChannelsConfig.SecChannels.Where(c => c.UseAnalysts).SelectMany(c => c.AttachedAnalysts).ToList();
  }

  /// <summary>The flow per second over a sliding window (ms) of the values added.</summary>
  public class FlowPerSecondStatistics
  {
    private readonly int _windowMs;
    private readonly int _maxItems;
    private readonly Queue<Tuple<int, long>> _items = new Queue<Tuple<int, long>>();

    public FlowPerSecondStatistics(int windowMs, int maxItems)
    {
      _windowMs = windowMs;
      _maxItems = maxItems;
    }

    public void AddValueToFlow(long value)
    {
      var now = Environment.TickCount;
      _items.Enqueue(Tuple.Create(now, value));
      while (_items.Count > _maxItems || (_items.Count > 0 && now - _items.Peek().Item1 > _windowMs))
        _items.Dequeue();
    }

    public double? FlowPerSecond => _items.Count == 0 ? (double?)null : _items.Sum(i => i.Item2) * 1000.0 / _windowMs;
  }

  /// <summary>The ports of the server as its single-server config gives them (0 = default).</summary>
  internal static class PortSettingsExtensions
  {
    public static AppServices.ServerInfo2 GetPortSettings(this ISingleServerConfigReader reader)
    {
      var config = reader.TryGetSingleServerConfig()?.Config;
      var serverId = reader.TryGetServerId();
      var server = config?.GetServerOrNull(serverId);
      var settings = reader.TryGetServerSettings();
      return new AppServices.ServerInfo2(server?.Port ?? settings?.ServerPort ?? 0, server?.SslPort ?? 0);
    }
  }
}

namespace Gardalor.RealTimeFrameProviding
{
  [Serializable]
  public class ServerStartedEvent : RawEvent
  {
  }

  [Serializable]
  public class SslCertificateWasResetEvent : RawEvent
  {
  }

  [Serializable]
  public class CmnConfigChangedEvent : RawEvent
  {
    public CmnConfigChangedEvent(CommonConfig config)
    {
      Config = config;
    }

    public CommonConfig Config { get; }
  }
}
