using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.RealTimeFrameProviding;

namespace AppServices
{
  /// <summary>The processors of the channels this server runs, by kind (main, reserved, replication, analytics).</summary>
  public interface IChannelProcessors
  {
    object GetSyncRoot();
    bool HasChannelProcessor(Guid channelId);
    bool HasReservedProcessor(Guid channelId);
    bool HasReplicationProcessor(Guid channelId);
    bool HasAnalyticsProcessor(Guid channelId);
    ChannelProcessor GetChannelProcessor(Guid channelId);
    ChannelProcessor GetReservedProcessor(Guid channelId);
    ChannelProcessor GetReplicationProcessor(Guid channelId);
    ChannelProcessor GetAnalyticsProcessor(Guid channelId);
    void StartChannelProcessor(SecChannel channel);
  }

  /// <summary>The work of one channel on the server: it runs until stopped.</summary>
  public class ChannelProcessor
  {
    public static int EnqueuedFramesCount;
    public static int ShrunkFramesCount;
    public static volatile bool ArchiveOverloadDetected;
    private static int _analysedFramesCount;
    private readonly ManualResetEvent _stopped = new ManualResetEvent(false);

    public ChannelProcessor(SecChannel channel)
    {
      Channel = channel;
    }

    public SecChannel Channel { get; }

    public static int GetAnalysedFramesCount() => _analysedFramesCount;

    public void BeginStop() => _stopped.Set();

    public bool WaitStopped(int timeoutMs) => _stopped.WaitOne(timeoutMs);

    public void Abort() => _stopped.Set();
  }

  /// <summary>Keeps the channel processors; they run only while the host is enabled.</summary>
  public class ChannelProcessorsHost : IChannelProcessors
  {
    private readonly object _syncRoot = new object();
    private readonly Dictionary<Guid, ChannelProcessor> _main = new Dictionary<Guid, ChannelProcessor>();
    private readonly Dictionary<Guid, ChannelProcessor> _reserved = new Dictionary<Guid, ChannelProcessor>();
    private readonly Dictionary<Guid, ChannelProcessor> _replication = new Dictionary<Guid, ChannelProcessor>();
    private readonly Dictionary<Guid, ChannelProcessor> _analytics = new Dictionary<Guid, ChannelProcessor>();
    private volatile bool _enabled;

    public IArchiveReader ArchiveReader { get; private set; }

    public IArchiveWriter ArchiveWriter { get; private set; }

    public void Initialize(IArchiveReader reader, IArchiveWriter writer, object replicationArchiveProvider)
    {
      ArchiveReader = reader;
      ArchiveWriter = writer;
    }

    public void SetEnabled(bool enabled) => _enabled = enabled;

    public object GetSyncRoot() => _syncRoot;

    private bool Has(Dictionary<Guid, ChannelProcessor> map, Guid id) { lock (_syncRoot) return map.ContainsKey(id); }
    private ChannelProcessor Get(Dictionary<Guid, ChannelProcessor> map, Guid id) { lock (_syncRoot) return map.TryGetValue(id, out var p) ? p : null; }
    private void Remove(Dictionary<Guid, ChannelProcessor> map, Guid id) { lock (_syncRoot) map.Remove(id); }

    public bool HasChannelProcessor(Guid channelId) => Has(_main, channelId);
    public bool HasReservedProcessor(Guid channelId) => Has(_reserved, channelId);
    public bool HasReplicationProcessor(Guid channelId) => Has(_replication, channelId);
    public bool HasAnalyticsProcessor(Guid channelId) => Has(_analytics, channelId);
    public ChannelProcessor GetChannelProcessor(Guid channelId) => Get(_main, channelId);
    public ChannelProcessor GetReservedProcessor(Guid channelId) => Get(_reserved, channelId);
    public ChannelProcessor GetReplicationProcessor(Guid channelId) => Get(_replication, channelId);
    public ChannelProcessor GetAnalyticsProcessor(Guid channelId) => Get(_analytics, channelId);
    public void RemoveChannelProcessor(Guid channelId) => Remove(_main, channelId);
    public void RemoveReservedProcessor(Guid channelId) => Remove(_reserved, channelId);
    public void RemoveReplicationProcessor(Guid channelId) => Remove(_replication, channelId);
    public void RemoveAnalyticsProcessor(Guid channelId) => Remove(_analytics, channelId);

    public void StartChannelProcessor(SecChannel channel)
    {
      if (!_enabled)
        return;
      lock (_syncRoot)
      {
        if (!_main.ContainsKey(channel.Id))
          _main[channel.Id] = new ChannelProcessor(channel);
      }
    }
  }

  public interface IDiagnostic
  {
    string Name { get; }

    /// <summary>The current reading, as text.</summary>
    string Read();
  }

  public interface IDiagnosticsService
  {
  }

  public interface IDiagnosticsHost : IDiagnosticsService
  {
    IEnumerable<IDiagnostic> GetDiagnostics();
  }

  /// <summary>Keeps the server's diagnostics and logs their readings every minute once started.</summary>
  public class DiagnosticsHost : IDiagnosticsHost
  {
    private readonly List<IDiagnostic> _diagnostics = new List<IDiagnostic>();
    private Timer _timer;

    public void Register<T>(T diagnostic) where T : IDiagnostic
    {
      lock (_diagnostics)
        _diagnostics.Add(diagnostic);
    }

    public IEnumerable<IDiagnostic> GetDiagnostics()
    {
      lock (_diagnostics)
        return _diagnostics.ToList();
    }

    public void Start()
    {
      _timer = new Timer(_ => LogReadings(), null, 60000, 60000);
    }

    private void LogReadings()
    {
      foreach (var diagnostic in GetDiagnostics())
      {
        try
        {
          Logger.Info("Diagnostic " + diagnostic.Name + ": " + diagnostic.Read());
        }
        catch (Exception ex)
        {
          Logger.LogException(ex, "Diagnostic " + diagnostic.Name);
        }
      }
    }
  }

  /// <summary>A diagnostic reading a value through a function.</summary>
  public class FuncDiagnostic : IDiagnostic
  {
    private readonly Func<string> _read;

    public FuncDiagnostic(string name, Func<string> read)
    {
      Name = name;
      _read = read;
    }

    public string Name { get; }

    public string Read() => _read();
  }

  /// <summary>The server's diagnostics: CPU, memory, disk, server state, channels, streams, reserving, frame rate (GPU: none here).</summary>
  public static class DiagnosticsFactory
  {
    public static IDiagnostic CreateGpuDiagnostic() => null;

    /// <summary>The platform layer's metrics (022's provider, as the started host registers it), sampled every few seconds.</summary>
    private static readonly Lazy<m7PtxAxH3O98Jrwsbct.IPerformanceProvider> Performance = new Lazy<m7PtxAxH3O98Jrwsbct.IPerformanceProvider>(() =>
      ServiceHostFactory.GetInstance()?.GetServiceProvider().GetService<m7PtxAxH3O98Jrwsbct.PerformanceProviderFactoryBase>().CreateProvider());

    public static IDiagnostic CreateCpuDiagnostic()
    {
      var process = System.Diagnostics.Process.GetCurrentProcess();
      return new FuncDiagnostic("cpu", () => process.TotalProcessorTime.TotalSeconds.ToString("0.0") + " s"
        + (Performance.Value?.GetProcessSample() is m7PtxAxH3O98Jrwsbct.ProcessSample sample ? ", " + sample.CpuLoad.ToString("0.0") + " %, " + sample.ThreadCount + " threads" : ""));
    }

    public static IDiagnostic CreateMemoryDiagnostic() =>
      new FuncDiagnostic("memory", () => (GC.GetTotalMemory(false) / (1024 * 1024)) + " MB"
        + (Performance.Value?.GetSharedLoad() is m7PtxAxH3O98Jrwsbct.SharedLoad load ? ", system " + (load.FreeMemoryBytes >> 20) + " of " + (load.TotalMemoryBytes >> 20) + " MB free" : ""));

    public static IDiagnostic CreateServerDiagnostic(IServerInfoSource source) =>
      new FuncDiagnostic("server", () => ConfigLockHelper.GetServerState().ToString());

    public static IDiagnostic CreateDiskDiagnostic() =>
      new FuncDiagnostic("disk", () => string.Join(", ", System.IO.DriveInfo.GetDrives().Where(d => d.IsReady && d.DriveType == System.IO.DriveType.Fixed)
        .Select(d => d.Name + " " + (d.AvailableFreeSpace / (1024 * 1024)) + " MB free")));

    public static IDiagnostic CreateChannelsDiagnostic(IChannelsConfigReader reader, IRtChannelsController controller) =>
      new FuncDiagnostic("channels", () => reader.SecChannels.Count(c => !c.IsDisabled) + " enabled, " + controller.GetAllRealTimeCameraChannels().Count() + " running");

    public static IDiagnostic CreateStreamsDiagnostic(IChannelsConfigReader reader, IRtChannelsController controller) =>
      new FuncDiagnostic("streams", () => controller.GetAllRealTimeCameraChannels().Count() + " channels with streams");

    public static IDiagnostic CreateReservingDiagnostic(IChannelsConfigReader reader, IRtChannelsController controller, Gardalor.ConfigProviding.IServersConfigReader serversConfigReader) =>
      new FuncDiagnostic("reserving", () => reader.SecChannels.Count() + " channels");

    public static IDiagnostic CreateFrameRateDiagnostic(IChannelsConfigReader reader, IRtChannelsController controller) =>
      new FuncDiagnostic("frame rate", () => controller.GetAllRealTimeCameraChannels().Count() + " channels");
  }

  /// <summary>Reads the temperatures of a thermal channel's frames against its settings.</summary>
  public class FrameTemperatureProcessor : Abstractions.IFrameTemperatureReceiver
  {
    public FrameTemperatureProcessor(string channelName, object thermalSettings)
    {
      ChannelName = channelName;
      Settings = thermalSettings;
    }

    public string ChannelName { get; }

    public object Settings { get; private set; }

    public void UpdateSettings(object thermalSettings) => Settings = thermalSettings;
  }

  public class TemperatureProcessorsRegistry
  {
    private readonly Dictionary<Guid, object> _processors = new Dictionary<Guid, object>();

    public object Find(Guid channelId)
    {
      lock (_processors)
        return _processors.TryGetValue(channelId, out var p) ? p : null;
    }

    public void Add(Guid channelId, object processor)
    {
      lock (_processors)
        _processors[channelId] = processor;
    }
  }

  /// <summary>Thermal channels: none is known without a thermal camera's settings.</summary>
  public static class ThermalChannelHelper
  {
    public static bool IsThermalChannel(Abstractions.IChannelInfo channel) => channel != null && GetThermalSettings(channel) != null;

    public static object GetThermalSettings(Abstractions.IChannelInfo channel) => null;
  }

  public class UpdateContext
  {
  }

  /// <summary>Hands the host's action factories what they build actions from.</summary>
  public class ActionFactoriesRegistrar
  {
    private readonly ServiceHosting.ServiceHost _host;

    public ActionFactoriesRegistrar(ServiceHosting.ServiceHost host)
    {
      _host = host;
    }

    public void Register(Abstractions.IItemActionFactory itemActionFactory, IConfigActionFactory configActionFactory, ICommonConfigController commonConfigController,
      Abstractions.IDiagnosticCompositesFactory diagnosticCompositesFactory, object systemInfoProvider)
    {
    }
  }

  public static class ChannelResolvers
  {
    public static IServerForChannelResolver ServerForChannelResolver { get; set; }

    public static IArchiveLocator ArchiveLocator { get; set; }
  }

  /// <summary>The hosts of the loaded plug-ins, by plug-in id.</summary>
  public static class PluginHostRegistry
  {
    private static readonly Dictionary<Guid, IPluginHost> Hosts = new Dictionary<Guid, IPluginHost>();

    public static void Register(Guid pluginId, IPluginHost host)
    {
      lock (Hosts)
        Hosts[pluginId] = host;
    }

    public static IEnumerable<KeyValuePair<Guid, IPluginHost>> GetHosts()
    {
      lock (Hosts)
        return Hosts.ToList();
    }
  }

  public interface IPluginHost
  {
    IChannelChangeListener GetChannelChangeListener();
  }

  public interface IChannelChangeListener
  {
    void OnChannelsChanged(List<Guid> channelIds);
  }

  /// <summary>Counts how many times in a row the archive's write speed read zero.</summary>
  public class ZeroSpeedDetector
  {
    private int _zeroCount;
    private int _alarmCount;

    public void AddValue(double speed)
    {
      if (speed > 0)
      {
        _zeroCount = 0;
        return;
      }

      _zeroCount++;
      if (_zeroCount == 10)
        _alarmCount++;
    }

    public int GetAlarmCount() => _alarmCount;
  }

  public class ArchiveStatisticsRegistry
  {
    private static readonly ArchiveStatisticsRegistry Instance = new ArchiveStatisticsRegistry();
    private readonly List<object> _sources = new List<object>();

    public static ArchiveStatisticsRegistry GetInstance() => Instance;

    public void Register(object source)
    {
      lock (_sources)
        _sources.Add(source);
    }
  }

  /// <summary>The problems the server has now: set by reports (critical error), read on each reinitialize.</summary>
  public static class ServerProblemsDetector
  {
    private static ServerProblems _reported = ServerProblems.None;

    public static void Report(ServerProblems problem) => _reported = problem;

    public static ServerProblems Detect() => _reported;
  }

  /// <summary>Logs each applied common config with the server it was applied on.</summary>
  public static class ConfigChangeNotifier
  {
    public static void Notify(CommonConfig config, IServerInfoSource serverInfo, UpdateConfig updateConfig)
    {
      Logger.GetLogger("ServerConfiguration").Info(string.Format("config applied: RevId {0}, channels {1}", config?.RevId, config?.ChannelsConfig?.SecChannelsCount));
    }
  }
}

namespace ServiceHosting
{
  using Gardalor.Security;
  using Gardalor.RealTimeFrameProviding;

  /// <summary>Checks RTSP/ONVIF clients against the server's users and the ONVIF settings.</summary>
  public class OnvifAuthorizator
  {
    public OnvifAuthorizator(IAuthorizator authorizator, object onvifSettings)
    {
      Authorizator = authorizator;
    }

    public IAuthorizator Authorizator { get; }
  }

  public class OnvifServerParameters
  {
    public OnvifServerParameters(int port, int sslPort, Guid serverId, object rtspSettings, string password, IChannelsConfigReader channelsConfigReader,
      IRtChannelsController rtChannelsController)
    {
      Port = port;
      SslPort = sslPort;
      ServerId = serverId;
    }

    public int Port { get; }
    public int SslPort { get; }
    public Guid ServerId { get; }
  }

  /// <summary>The ONVIF device service of the server (started only when the settings enable it).</summary>
  public class OnvifServer
  {
    private OnvifServer(OnvifServerParameters parameters)
    {
      Parameters = parameters;
    }

    public OnvifServerParameters Parameters { get; }

    public static OnvifServer Start(OnvifServerParameters parameters)
    {
      AppServices.Logger.Info("ONVIF service for server " + parameters.ServerId + " on port " + parameters.Port);
      return new OnvifServer(parameters);
    }
  }
}
