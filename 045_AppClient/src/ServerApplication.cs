extern alias a010;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Action_;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using Gardalor.ConfigProviding.Requests.Server.ArchiveInfo;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Statistics;
using Gardalor.Scenario;
using Gardalor.Security;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using CommonTools.DataQueue;
// ServerServices is the server-services namespace the other files name aXDAXIdGllOaXcuGlAAu (IEnableable, UpdateServices, ServerInfoGetter, ServerConfigProvider)
using ServerServices = aXDAXIdGllOaXcuGlAAu;
// the disk S.M.A.R.T. data is 022's (the platform layer's disk inventory)
using DriveHardwareSmartInfo = ActiveDirectoryAuth.DriveHardwareSmartInfo;
// the client's server request is 029's (one copy for 010, 040, 053 and 055)
using ServerRequest = Gardalor.ClientServer.ServerRequest;

namespace App.Client
{
  public partial class ServerApplication :
    AppServices.IServerCore, AppServices.IServerControl, AppServices.WrappedCommandHandler, Abstractions.IServerHost, AppServices.CommandHandler
  {
    /// <summary>
    /// Raised by RaiseStarted at the end of ReinitializeServer, which runs again on every applied
    /// config change, so subscribers such as the watchdog and external data sync starters added in
    /// ConfigureServices can be called more than once; the two early returns in ReinitializeServer
    /// skip it.
    /// </summary>
    public event EventHandler Started;

    /// <summary>
    /// Plain storage behind LicParams, set from outside; it is separate from LicenseParameters,
    /// which reads the license parameters reader each time.
    /// </summary>
    private LicParams _licParams;
    /// <summary>
    /// Read and written only through IsRunning; nothing in this class sets it.
    /// </summary>
    private volatile bool _isRunning;
    /// <summary>
    /// Owner id passed to RegisterOwner, AddChannel, PrepareDrives and AttachDrives, so every
    /// channel and drive this class hands to the archive is registered under the same owner.
    /// </summary>
    private readonly Guid _archiveOwnerId = ArchiveEngine.ArchiveSystem.DefaultOwnerId;
    private volatile bool _stopRequested;
    /// <summary>
    /// Loop condition of MonitorDriveSmart; Release sets it and nothing clears it, so a SMART
    /// monitor thread started after Release leaves its loop at once.
    /// </summary>
    private volatile bool _stopSmartMonitor;
    /// <summary>
    /// Set by OnConfigChanged and by StartArchive and consumed by AppThread, which clears it and
    /// runs BackupConfigs on its next pass instead of waiting for the 12-hour interval.
    /// </summary>
    private volatile bool _configChanged;
    /// <summary>
    /// True only while OnSingleServerConfigReceived is applying a config that came from the config
    /// service or the storage synchronizer; read through IsSingleServerConfigUpdating.
    /// </summary>
    private volatile bool _singleServerConfigUpdating;
    /// <summary>
    /// Loop condition of AppThread, set by Release.
    /// </summary>
    private volatile bool _stopAppThread;

    /// <summary>
    /// Computed by OnConfigChanged from the diff of old and new config; StopChangedChannels reads
    /// it to decide whether to stop individual processors, and StartChannels reads it to decide
    /// whether to restart channels on a non-first start.
    /// </summary>
    private bool _channelsChanged;

    /// <summary>
    /// Managed thread id of the thread that holds the config update lock, or -1 when free;
    /// UnlockConfigUpdate only releases the lock when called from this thread.
    /// </summary>
    private volatile int _configUpdateOwnerThreadId = -1;
    /// <summary>
    /// The config update lock itself is this flag, not a held monitor, so it stays taken across the
    /// whole update and is released later by UnlockConfigUpdate.
    /// </summary>
    private volatile bool _configUpdateLocked;

    /// <summary>
    /// Guards only the check-and-set of _configUpdateLocked and _configUpdateOwnerThreadId; it is
    /// held for a moment, never for the length of the update.
    /// </summary>
    private readonly object _configUpdateLock = new object();
    /// <summary>
    /// Number of starts read from the init counter file and written back plus one by
    /// IncrementStartCounter; above 10 ReinitializeServer puts the server into IncorrectConfig.
    /// </summary>
    private int _startCounter;

    /// <summary>
    /// This server's main channels as taken from the common config in OnCommonConfigChanging;
    /// OnConfigChanged and StopChangedChannels compare this snapshot with the channels of the
    /// config applied next.
    /// </summary>
    private List<SecChannel> _serverChannels = new List<SecChannel>();
    /// <summary>
    /// Snapshot of the channels this server replicates, refreshed and compared like
    /// _serverChannels.
    /// </summary>
    private List<SecChannel> _replicationChannels = new List<SecChannel>();
    /// <summary>
    /// Snapshot of the channels this server analyses, refreshed and compared like _serverChannels.
    /// </summary>
    private List<SecChannel> _videoAnalyticsChannels = new List<SecChannel>();
    /// <summary>
    /// Whether ReinitializeServer has already started the network server and the services started
    /// with it; only OnConfigChangedCritical clears it, right before it terminates the process.
    /// </summary>
    private bool _networkServerStarted;
    /// <summary>
    /// Time of the last ReinitializeServer call in UTC, exposed as LastInitTime.
    /// </summary>
    private DateTime _lastInitTime;
    /// <summary>
    /// Empty until InitializeServerConfig reads or generates the id; OnCommonConfigChanging and the
    /// channel lookups in the config depend on it being set first.
    /// </summary>
    private Guid _serverId;
    private bool _archCountersEnabled;
    private bool _overloadCountersEnabled;

    /// <summary>
    /// Manual replication flag tied to an archive id; replaced by the ManualReplicationEnabled
    /// setter or by LoadReplicationConfig, always under _replicationConfigLock.
    /// </summary>
    private ArchiveReplicationConfig _replicationConfig = new ArchiveReplicationConfig();
    /// <summary>
    /// Guards _serverSettings, reads of _serverId, the start counter files and drive preparation;
    /// other components get the same object through SyncRoot and SettingsLock, so their locking
    /// also excludes these paths.
    /// </summary>
    private readonly object _settingsLock = new object();
    private readonly object _channelLookupLock = new object();
    /// <summary>
    /// Serializes ReinitializeServer calls from OnConfigChanged.
    /// </summary>
    private readonly object _initLock = new object();
    private readonly object _gatewayLock = new object();
    private readonly object _smartInfoLock = new object();
    private readonly object _replicationInfoLock = new object();
    private readonly object _replicationConfigLock = new object();

    /// <summary>
    /// The config the last OnConfigChanged applied; while it is null the channel diff is skipped
    /// and _channelsChanged stays false, and StopChangedChannels reads its bindings and plugin
    /// settings as the old side of the comparison.
    /// </summary>
    private CommonConfig _previousCommonConfig;


    /// <summary>
    /// Latest SMART readings, null until MonitorDriveSmart finishes its first round six minutes
    /// after it starts.
    /// </summary>
    private List<DriveHardwareSmartInfo> _driveSmartInfos;


    /// <summary>
    /// Ticked once per second by AppThread.
    /// </summary>
    private readonly MemoryLeakSimulator _memoryLeakSimulator = new MemoryLeakSimulator();

    /// <summary>
    /// Asked to collect once per AppThread pass, about once per second.
    /// </summary>
    private readonly GarbageCollectionService _garbageCollectionService = new GarbageCollectionService();

    /// <summary>
    /// Set through the FlagData member, which also forwards the value to the heartbeat monitor.
    /// </summary>
    private byte[] _flagData;
    private readonly AppServices.IPeriodicTimer _statisticsTimer;
    private readonly Abstractions.ComponentLogger _serverConfigurationLog = AppServices.Logger.GetLogger("ServerConfiguration");
    private readonly Abstractions.ComponentLogger _configStorageLog = AppServices.Logger.GetLogger("ConfigStorage_Server");
    private AppServices.UpdateConfig _updateConfig;
    private Abstractions.ComponentLogger _log;
    private ServerSettings _serverSettings;
    private ServerRealTimeSystemEventsChannel _systemEventsChannel;
    private ArchiveEngine.ArchiveSystem _archive;
    private readonly ConfigBackupService _configBackupService = new ConfigBackupService();
    private readonly DebugServerParams _debugServerParams;
    /// <summary>
    /// Exposed through IncorrectConfigProblem; nothing in this class assigns it.
    /// </summary>
    private readonly IncorrectConfigProblem _incorrectConfigProblem;
    /// <summary>
    /// Its Elapsed handler, added in the constructor, terminates the process with code 12;
    /// ReinitializeServer starts it only when the license check did not leave the server in
    /// LicenseError.
    /// </summary>
    private readonly HeartbeatMonitor _heartbeatMonitor = new HeartbeatMonitor();

    /// <summary>
    /// Result of ServerProblemsDetector.Detect from the last ReinitializeServer; a failed detection
    /// keeps the previous value.
    /// </summary>
    private ServerProblems _serverProblems;
    /// <summary>
    /// Five-minute timer whose first tick resets the start counters and stops the timer, so a
    /// server that stays up five minutes starts its count from zero next time.
    /// </summary>
    private AppServices.IPeriodicTimer _initCounterResetTimer;
    /// <summary>
    /// One-second timer that writes archive and analysis counters when debug logging or the
    /// ArchCountersOn marker file is on.
    /// </summary>
    private AppServices.IPeriodicTimer _archiveCountersTimer;
    private Abstractions.ComponentLogger _applyConfigsLogger;
    private Abstractions.ComponentLogger _subSystemStatesLogger;
    /// <summary>
    /// Created on the first start with multicast enabled, refreshed rather than recreated on later
    /// calls of StartMulticastServer.
    /// </summary>
    private ServerServices.MulticastServer _multicastServer;
    private ServerServices.PushAgent _pushAgent;
    private AppServices.IScheduler _scheduler;
    private ChannelReservationManager _reservationManager;
    /// <summary>
    /// Created at most once by StartRtspServer; a non-null value blocks a second start.
    /// </summary>
    private ServerServices.RtspServer _rtspServer;
    /// <summary>
    /// Created at most once by StartOnvifServer.
    /// </summary>
    private ServiceHosting.OnvifServer _onvifServer;
    private StatusBeepNotifier _statusBeepNotifier;
    private StreamStatisticsUpdater _streamStatisticsUpdater;
    private CommandLineArgs _commandLineArgs;
    private AppServices.CommandRequest _commandRequest;
    private AppServices.IFrameProvider _frameProvider;
    private AppServices.IClientNotifier _clientNotifier;
    private AppServices.IReplicationService _replicationService;
    private AppServices.IEventArchive _eventArchive;
    private AppServices.IFrameProviderService _frameProviderService;
    private AppServices.IThinningRulesProvider _thinningRulesProvider;
    private ServerServices.ServerConfigProvider _serverConfigProvider;
    private AppServices.ChannelProcessorsHost _channelProcessorsHost;
    private CommonConfigController _commonConfigController;
    private IAuthorizator _authorizator;
    private ServerServices.ServerInfoGetter _serverInfoGetter;
    private IChannelsConfigReader _channelsConfigReader;
    private ICameraStreamSettingsProvider _cameraStreamSettingsProvider;
    private ArchiveInfoToStorageSender _archiveInfoSender;
    private AppServices.IDiagnosticsHost _diagnosticsHost;
    private AppServices.ExternalServices _externalServices;
    private AppServices.NetworkInfo _gatewayServer;
    private ServerFlagHolder _serverFlagHolder;
    private AppServices.IArchiveAccess _archiveAccess;
    private AppServices.IRtspFrameSource _rtspFrameSource;
    private AppServices.ManagedServiceBase _serviceBase;
    private IRtChannelsController _rtChannelsController;
    private ILicenseParametersReader _licenseParametersReader;
    private AppServices.IChannelsManager _channelsManager;
    private AppServices.IBotService _botService;
    private AppServices.IExternalDataSync _externalDataSync;
    /// <summary>
    /// Started from the Started event and stopped from a command request stop handler, both on pool
    /// tasks.
    /// </summary>
    private aXDAXIdGllOaXcuGlAAu.IWatchdogDevice _watchdog;
    private ISingleServerConfigReader _singleServerConfigReader;
    private ServerServices.IServerConfigService _serverConfigService;
    private ServerServices.IServerSettingsStorage _serverSettingsStorage;
    private AppServices.INetworkServer _networkServer;
    private AppServices.IWebServer _webServer;
    /// <summary>
    /// Created and run in ConfigureServices before the other services are taken from the provider.
    /// </summary>
    private InstanceGuard _instanceGuard;
    private AppServices.ISslCertificateManager _sslCertificateManager;
    private AppServices.IEdiChannelDataController _ediChannelDataController;
    private ActionConfigGenerator _actionConfigGenerator;
    private AppServices.IPortsPublisher _portsPublisher;
    private AppServices.IDatabasePasswordProvider _databasePasswordProvider;
    private AppServices.ILateStartService _lateStartService;
    private SystemActionExecutor _systemActionExecutor;
    private ServerServices.ChannelProcessorsStarter _channelProcessorsStarter;
    private AppServices.IPeerToPeerService _peerToPeerService;
    private Abstractions.IProcessorsRegistry _processorsRegistry;
    private AppServices.IEarlyStartService _earlyStartService;
    private IServersConfigReader _serversConfigReader;
    private ServerServices.IClusterMonitor _clusterMonitor;
    private AppServices.IDeviceRegistry _deviceRegistry;
    /// <summary>
    /// Set by the task StartUpnpServer launches and disposed and cleared by Release.
    /// </summary>
    private UpnpDevicePublisher _upnpPublisher;
    /// <summary>
    /// Port and SSL port set by InitializeServerConfig from the command line or the stored port
    /// settings; ReinitializeServer, the port file and the ONVIF server read them.
    /// </summary>
    private AppServices.ServerInfo2 _serverPorts;

    private CameraFrameAttacher _cameraFrameAttacher;
    /// <summary>
    /// Loop condition of MonitorArchive, set by Release.
    /// </summary>
    private volatile bool _stopArchiveMonitoring;

    /// <summary>
    /// Called first in the constructor, so the object is never built without administrator rights;
    /// the exception propagates to whoever creates ServerApplication.
    /// </summary>
    private static void EnsureAdminPrivileges()
    {
      if (!ServiceHosting.PrivilegeChecker.IsAdministrator())
        throw new GardalorException("this app requires admin privileges to work!");
    }

    /// <summary>
    /// Number of consecutive CurrentSubSystemStates reads that found the archive overload flag set;
    /// from 5 on the archive is reported as overloaded, and a read without the flag resets it to 0.
    /// </summary>
    private int _archiveOverloadCount;

    public bool IsRunning
    {
      get => _isRunning;
      set => _isRunning = value;
    }

    /// <summary>
    /// Read under _settingsLock; Guid.Empty until InitializeServerConfig has run.
    /// </summary>
    public Guid ServerId
    {
      get
      {
        lock (_settingsLock)
        {
          return _serverId;
        }
      }
    }

    /// <summary>
    /// Returns the list reference itself; MonitorDriveSmart builds a new list each round and never
    /// changes one after publishing it, so a caller's list is not modified under it.
    /// </summary>
    public List<DriveHardwareSmartInfo> DriveSmartInfos
    {
      get
      {
        lock (_smartInfoLock)
        {
          return _driveSmartInfos;
        }
      }
      set
      {
        lock (_smartInfoLock)
        {
          _driveSmartInfos = value;
        }
      }
    }

    /// <summary>
    /// Read under _settingsLock and from the reader each time, so it reflects license changes; it
    /// needs ConfigureServices to have set the reader.
    /// </summary>
    public LicParams LicenseParameters
    {
      get
      {
        lock (_settingsLock)
        {
          return _licenseParametersReader.LicenseParameters;
        }
      }
    }

    public LicParams LicParams
    {
      get => _licParams;
      set => _licParams = value;
    }

    /// <summary>
    /// Getter: false while no replication config is loaded.
    /// </summary>
    public bool ManualReplicationEnabled
    {
      get
      {
        lock (_replicationConfigLock)
        {
          return _replicationConfig != null && _replicationConfig.IsEnableManualReplication;
        }
      }
      set
      {
        lock (_replicationConfigLock)
        {
          // Writes only on a real change: a null config or a different flag value; setting the
          // same value again touches no file.
          if (_replicationConfig == null || _replicationConfig.IsEnableManualReplication != value)
          {
            try
            {
              // A new config is bound to the current archive id so LoadReplicationConfig can
              // reject it later for another archive; with no open archive this initializer throws
              // inside the try, the exception is logged and the old config stays.
              _replicationConfig = new ArchiveReplicationConfig
              {
                ArchiveId = _archive.Config.ArchiveId,
                IsEnableManualReplication = value
              };
              // The field already holds the new config when serialization runs, so a failed save
              // is logged while the in-memory value still changes.
              _replicationConfig.Serialize(AppServices.ServerPaths.GetReplicationConfigPath());
            }
            catch (Exception ex)
            {
              AppServices.Logger.LogException(ex, "");
            }
          }
        }
      }
    }

    /// <summary>
    /// All three must hold: PushAgentEnabled true, a non-empty PushServerAddress and a non-empty
    /// PushServerLogin; for example enabled with an address but an empty login gives false, and the
    /// password is not checked.
    /// </summary>
    public bool IsPushAgentEnabled()
    {
      if (ServerSettings != null && ServerSettings.PushAgentEnabled.HasValue)
      {
        if (ServerSettings.PushAgentEnabled.Value && !string.IsNullOrEmpty(ServerSettings.PushServerAddress))
          return !string.IsNullOrEmpty(ServerSettings.PushServerLogin);
      }

      return false;
    }

    /// <summary>
    /// Takes the channels lock because it enumerates the channel list; needs MulticastAllowed
    /// explicitly true and at least one channel with multicast enabled.
    /// </summary>
    private bool IsMulticastEnabled
    {
      get
      {
        lock (_channelsManager.GetChannelsLock())
        {
          return ServerSettings != null
                 && ServerSettings.MulticastAllowed == true
                 && _channelsManager.GetChannels().Any(x => x.MulticastEnabled);
        }
      }
    }

    public IRealTimeSystemEventsChannel RealTimeSystemEventsChannel => _systemEventsChannel;

    /// <summary>
    /// The setter also hands the data to the heartbeat monitor, so the two stay in step.
    /// </summary>
    byte[] AppServices.WrappedCommandHandler.FlagData
    {
      get => _flagData;
      set
      {
        _flagData = value;
        _heartbeatMonitor.SetFlagData(_flagData);
      }
    }

    /// <summary>
    /// The same object as _settingsLock, so code that locks SyncRoot excludes the ServerSettings
    /// accessors and start counter updates here.
    /// </summary>
    object AppServices.WrappedCommandHandler.SyncRoot => _settingsLock;

    object AppServices.IServerCore.SettingsLock => _settingsLock;

    object AppServices.IServerCore.MulticastServer => _multicastServer;

    public bool IsSingleServerConfigUpdating()
    {
      return _singleServerConfigUpdating;
    }

    ServerStates AppServices.IServerCore.ServerState => _serviceBase.GetServerState();

    /// <summary>
    /// Runs on the SMART monitor thread; it polls every 6 seconds and reads the drives only when
    /// 360000 ms, six minutes, have passed since the last read, so the first reading comes six
    /// minutes after start.
    /// </summary>
    private void MonitorDriveSmart()
    {
      var num = Environment.TickCount;
      var num2 = 360000.0;
      while (!_stopSmartMonitor)
      {
        if (AppServices.TimeHelper.IsElapsed(num, num2))
        {
          num = Environment.TickCount;
          // The drives to read are the fixed archive drives, then the system drive, then the drive
          // holding the application directory, each added only if not already in the list.
          var archiveDrivesList = ServerSettings.archiveDrivesList;
          var list = new List<string>();
          var list2 = new List<DriveHardwareSmartInfo>();
          if (archiveDrivesList != null)
            foreach (var archiveDriveSettings in (archiveDrivesList))
              if (archiveDriveSettings.DriveType == DriveType.Fixed)
                list.Add(archiveDriveSettings.DriveName);
          var text = _updateConfig.GetSystemPaths().GetSystemDriveName();
          if (!list.Contains(text))
            list.Add(text);
          var text2 = AppServices.AppInfo.GetAppDirectory();
          // Drive names are sorted in descending order so that a deeper mount point is tried
          // before its parent: for an application directory under /opt/app with drives / and
          // /opt/, /opt/ comes first and is the one added.
          var array = DriveInfo.GetDrives().OrderByDescending(x => x.Name);
          foreach (var driveInfo in array)
          {
            var name = driveInfo.Name;
            // The first drive whose name prefixes the application directory ends the loop, whether
            // it was added or was already in the list.
            if (!text2.StartsWith(name, StringComparison.InvariantCulture))
              continue;
            if (list.Contains(name))
            {
              break;
            }
            list.Add(name);
            break;
          }

          var smartReader = _updateConfig.GetSmartReader();
          foreach (var text3 in (list))
          {
            // A drive whose SMART data cannot be read gives null and is left out rather than
            // stored as an empty entry.
            var item = smartReader.ReadSmartInfo(text3);
            if (item != null)
              list2.Add(item);
          }

          // The whole list is swapped through the locked setter, so readers see either the
          // previous round or this one.
          DriveSmartInfos = list2;
        }

        ThreadUtils.SleepSmart(6000);
      }
    }

    /// <summary>
    /// Rebuilds the channel snapshots from the config the controller holds when the event fires;
    /// OnConfigChanged later compares them with the config it holds afterwards.
    /// </summary>
    private void OnCommonConfigChanging(CommonConfigChangingEventArgs args)
    {
      // The lists are cleared first so that, when no config exists, the snapshots stay empty
      // instead of keeping the channels of an earlier config.
      _serverChannels.Clear();
      // Clears the reserved list the reservation manager returns, then replaces it below, so the
      // manager's own list is changed in place.
      _reservationManager.GetReservedChannels().Clear();
      _replicationChannels.Clear();
      _videoAnalyticsChannels.Clear();
      if (_commonConfigController.ConfigExists)
      {
        var commonConfig = _commonConfigController.GetCommonConfig();
        _serverChannels = commonConfig.GetServerChannels(_serverId);
        _reservationManager.SetReservedChannels(commonConfig.GetServerReservedChannels(_serverId));
        
        _replicationChannels = commonConfig.GetReplicationChannels(_serverId);
        _videoAnalyticsChannels = commonConfig.GetServerVideoAnalyticsChannels(_serverId);
      }

      if (args.NewCommonConfig == null)
        return;
      LogSingleServerConfig(args.NewCommonConfig);
    }

    /// <summary>
    /// Called from AppThread whenever _configChanged is set or 12 hours have passed since the last
    /// backup.
    /// </summary>
    private void BackupConfigs()
    {
      // Under the settings lock: the archive's drive preparation changes the drives list and saves the settings file.
      lock (_settingsLock)
        _configBackupService.BackupConfigs(ServerId, ServerSettings);
    }

    /// <summary>
    /// Copies the delegate first so a handler removed between the null check and the call cannot
    /// cause a null invocation.
    /// </summary>
    private void RaiseStarted()
    {
      var handler = Started;
      handler?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Handles config changes the controller marks as critical: it releases all resources, then
    /// asks the host to terminate with code 12 so the server restarts with the new config.
    /// </summary>
    private void OnConfigChangedCritical()
    {
      CommonConfig commConfig = null;
      if (_commonConfigController.ConfigExists)
        commConfig = _commonConfigController.GetCommonConfig();
      _channelsChanged = false;
      _log.Info("Applying a common configuration: the current configuration is empty - we start the release of resources.");
      Release();
      _log.Info("Applying a common configuration: the current configuration is empty - the release of resources is completed.");
      // Cleared so that the network server part of ReinitializeServer would run again in this
      // process.
      _networkServerStarted = false;
      _commonConfigController.SynchronizedBlock(() =>
      {
        // With no config left the init counter file is deleted and termination requested with its
        // own reason; the Terminate call after the block is then made as well.
        if (commConfig == null)
          {
            AppServices.FileHelper.DeleteFile(AppServices.ServerPaths.InitCounterFilePath);
            _commandRequest.Terminate(12, "remove init counter file");
          }
          else
          {
            // With a config present the server id must already be known; an empty id throws inside
            // the controller's synchronized block.
            if (_serverId == Guid.Empty)
              throw new GardalorException("Applying a common configuration: Error when writing a server ID to disk - zero ID.");
          }
      });
      _commandRequest.Terminate(12, "forceRestartServer == true, maybe change port");
    }

    /// <summary>
    /// Applies a common config that is not critical: it decides whether channels changed, stops the
    /// changed ones, reinitializes the server, announces the change and records the config for the
    /// next comparison.
    /// </summary>
    private void OnConfigChanged()
    {
      CommonConfig commonConfig = null;
      if (_commonConfigController.ConfigExists)
        commonConfig = _commonConfigController.GetCommonConfig();

      _channelsChanged = false;

      // On the first config, or when either side is missing, there is nothing to compare, so
      // channels count as unchanged; StartChannels still starts all channels on a first start.
      if (_previousCommonConfig == null || commonConfig == null)
      {
        _channelsChanged = false;
      }
      else
      {
        // Scheduled analytic tasks are compared too, so a change in analytic schedules alone
        // restarts channels.
        var currentTasksProvider = new AnalyticScheduledTasksProvider(commonConfig);
        var previousTasksProvider = new AnalyticScheduledTasksProvider(_previousCommonConfig);
        // Only bindings with an analytics server are compared, so assigning a channel to an
        // analytics server, moving it or removing it counts as a channel change.
        var currentAnalyticsBindings = commonConfig.ChannelsBindings
          .Where(binding => binding.Value.VideoAnalyticsServerId != Guid.Empty)
          .ToList();
        var previousAnalyticsBindings = _previousCommonConfig.ChannelsBindings
          .Where(binding => binding.Value.VideoAnalyticsServerId != Guid.Empty)
          .ToList();

        // Any difference in the channels config, in one of the four per-server snapshots or in
        // tasks or analytics bindings marks the channels as changed; the snapshots were taken in
        // OnCommonConfigChanging from the old config.
        if (!EqualityHelper.AreObjectsTheSame(_previousCommonConfig.ChannelsConfig, commonConfig.ChannelsConfig) ||
            (!EqualityHelper.AreObjectsTheSame(_serverChannels , commonConfig.GetServerChannels(_serverId)) ||
             !EqualityHelper.AreObjectsTheSame(_reservationManager.GetReservedChannels() , commonConfig.GetServerReservedChannels(_serverId))) ||
            (!EqualityHelper.AreObjectsTheSame(_replicationChannels , commonConfig.GetReplicationChannels(_serverId)) ||
             !EqualityHelper.AreObjectsTheSame(_videoAnalyticsChannels , commonConfig.GetServerVideoAnalyticsChannels(_serverId))) ||
            (!EqualityHelper.AreObjectsTheSame(previousTasksProvider.GetTasks() ,
               currentTasksProvider.GetTasks()) || !EqualityHelper.AreObjectsTheSame(previousAnalyticsBindings , currentAnalyticsBindings)))
        {
          _channelsChanged = true;
        }
      }
      _log.Info("Applying a common configuration: start reinitializing the server.");
      // Changed channel processors must be stopped before ReinitializeServer replaces the frame
      // provider and before the channels are restarted.
      StopChangedChannels();
      _log.Info("Applying a common configuration: the start of server initialization.");
      lock (_initLock)
      {
        ReinitializeServer();
      }

      _log.Info("Application of a common configuration: server initialization is completed.");

      // The event carries a new empty config that holds only the revision id, not the applied
      // config itself.
      var sysEvent = CoreEvent.CreateSystemEvent(new CmnConfigChangedEvent(new CommonConfig(""){RevId = commonConfig.RevId}),
        AppServices.InitiatorConverter.ToEventInitiator(SystemInitiatorTypes.SystemInTheProgram), EventCategories.None);
      GenerateEvent(sysEvent);

      // The gateway only exists once GetGatewayServer has created it, so before StartGateway
      // nothing is notified.
      if (_gatewayServer != null)
        _gatewayServer.OnCommonConfigChanged(commonConfig);

      // Both updates run as detached tasks; failures are logged with the given messages and do not
      // affect the applied config.
      TaskLauncher.LaunchTask(() => _botService.UpdateConfigAsync(commonConfig), "Error occured while updating config at bot service");
      TaskLauncher.LaunchTask(() => _peerToPeerService.UpdateSettingsAsync(commonConfig), "Error occured while update peer to peer settings");

      // Makes AppThread back up the configs on its next pass.
      _configChanged = true;
      // Recorded only after StopChangedChannels has used the old value as the other side of its
      // comparison.
      _previousCommonConfig = commonConfig;

      AppServices.ConfigChangeNotifier.Notify(
        _previousCommonConfig,
        (AppServices.IServerInfoSource)_serverInfoGetter,
        _updateConfig);
    }

    /// <summary>
    /// Counts above 10 block the server: a file holding 10 becomes 11 in IncrementStartCounter and
    /// ReinitializeServer then sets IncorrectConfig.
    /// </summary>
    private bool IsStartCounterExceeded()
    {
      return _startCounter > 10;
    }

    /// <summary>
    /// Gives an empty list when the real-time controller was never set.
    /// </summary>
    IEnumerable<RealTimeCameraChannel> AppServices.IServerCore.GetAllRealTimeChannels() =>
      (_rtChannelsController == null
        ? new List<RealTimeCameraChannel>()
        : _rtChannelsController.GetAllRealTimeCameraChannels());

    /// <summary>
    /// Exceptions are caught so a failing sync does not stop the Started handlers that follow it.
    /// </summary>
    private void OnStartedStartExternalDataSync(object sender, EventArgs args)
    {
      try
      {
        _externalDataSync.Start();
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Error occured while starting external data syncronization.");
      }
    }

    /// <summary>
    /// Registered as a command request stop handler in Start2; the exit code is not used.
    /// </summary>
    private void OnStopStopExternalDataSync(int exitCode)
    {
      try
      {
        _externalDataSync.Stop();
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Error occured while stopping external data syncronization.");
      }
    }

    /// <summary>
    /// Started on a pool task so the Started event does not wait for the watchdog; failures go to
    /// the Watchdog logger.
    /// </summary>
    private void OnStartedStartWatchdog(object sender, EventArgs args)
    {
      Task.Run(async () =>
        {
          try
          {
            await _watchdog.StartAsync();
          }
          catch (Exception ex)
          {
            AppServices.Logger.GetLogger("Watchdog").Error(ex, "Error occured while starting watchdog.");
          }
        }
      );
    }

    /// <summary>
    /// The stop runs on a pool task that is not awaited, so this handler returns before the
    /// watchdog has stopped; the outer catch only sees errors in scheduling that task.
    /// </summary>
    private void OnStopStopWatchdog(int exitCode)
    {
      try
      {
        Task.Run(async () =>
        {
          try
          {
            await _watchdog.StopAsync();
          }
          catch (Exception ex)
          {
            AppServices.Logger.GetLogger("Watchdog").Error(ex, "Error occured while stopping watchdog.");
          }
        }).ConfigureAwait(true);
      }
      catch (Exception ex)
      {
        AppServices.Logger.GetLogger("Watchdog").Error(ex, "Error occured while wait stopping task.");
      }
    }

    /// <summary>
    /// The marker file's existence is the whole signal; ResetStartCounters deletes it.
    /// </summary>
    private bool IsNetworkServerInitProblemDetected()
    {
      return AppServices.FileHelper.FileExists(AppServices.ServerPaths.NetworkServerInitProblemsFilePath);
    }

    /// <summary>
    /// Runs first in StartServer, so a start that crashes later is still counted; the counter file
    /// holds one decimal number on its first line.
    /// </summary>
    private void IncrementStartCounter()
    {
      lock (_settingsLock)
      {
        if (AppServices.FileHelper.FileExists(AppServices.ServerPaths.InitCounterFilePath))
        {
          try
          {
            using (var stream = new MemoryStream(AppServices.FileHelper.ReadAllBytes(AppServices.ServerPaths.InitCounterFilePath)))
            {
              using (var reader = new StreamReader(stream))
              {
                // A file that cannot be read or parsed is deleted and the exception rethrown,
                // which fails StartServer; the next start then finds no file and counts from 1.
                _startCounter = int.Parse(reader.ReadLine());
              }
            }
          }
          catch (Exception ex)
          {
            AppServices.Logger.LogException(ex, "Unable to read the start counter.");
            AppServices.FileHelper.DeleteFile(AppServices.ServerPaths.InitCounterFilePath);
            throw;
          }
        }
        else
        {
          _startCounter = 0;
        }

        // For example a file holding 3 leaves _startCounter at 4 and the file rewritten with 4.
        _startCounter++;
        using (var stream = new MemoryStream())
        {
          // The writer is disposed before ToArray so its buffer is flushed into the stream;
          // ToArray still works on a closed MemoryStream.
          using (var writer = new StreamWriter(stream))
          {
            writer.WriteLine(_startCounter);
          }

          AppServices.FileHelper.WriteAllBytes(AppServices.ServerPaths.InitCounterFilePath, stream.ToArray());
        }
      }
    }

    /// <summary>
    /// Uses the shared scheduler, which StartServer creates, so this step must come after it;
    /// OnInitCounterResetTimer stops the timer after its first tick.
    /// </summary>
    void AppServices.WrappedCommandHandler.StartInitCounterResetTimer()
    {
      var timerFactory = _updateConfig.GetTimerFactory();
      _initCounterResetTimer = timerFactory.CreateTimer(new TimeSpan(0, 5, 0), Abstractions.Schedules.Repeating(), OnInitCounterResetTimer, _scheduler);
      _initCounterResetTimer.Start();
    }

    /// <summary>
    /// Marker files ArchCountersOn and OverloadCountersOn in the application directory turn on
    /// counter logging and overload logging even without debug logging.
    /// </summary>
    void AppServices.WrappedCommandHandler.StartArchiveCounters()
    {
      _archCountersEnabled = File.Exists(Path.Combine(AppServices.AppInfo.GetAppDirectory(), "ArchCountersOn"));
      _overloadCountersEnabled = File.Exists(Path.Combine(AppServices.AppInfo.GetAppDirectory(), "OverloadCountersOn"));
      var timerFactory = _updateConfig.GetTimerFactory();
      if (AppServices.Logger.IsDebugEnabled() || _archCountersEnabled)
      {
        AppServices.Logger.AddFileLogger("!!!ArchCounters", "%m%n");
        var countersLog = AppServices.Logger.GetLogger("!!!ArchCounters");
        // These locals are captured by the timer callback and updated on each tick, so every log
        // line shows per-second deltas from the previous tick.
        var lastEnqueued = 0;
        var lastShrunk = 0;
        var lastAnalysed = 0;
        var lastQueueCount = 0;
        var lastFramesRead = 0;
        var zeroSpeedDetector = new AppServices.ZeroSpeedDetector();
        // Flow averages over 5 and 30 seconds of shrunk frames, fed with the per-tick delta.
        var shortFlow = new FlowPerSecondStatistics(5000, 100000);
        var longFlow = new FlowPerSecondStatistics(30000, 100000);
        _archiveCountersTimer = timerFactory.CreateTimer(new TimeSpan(0, 0, 1), Abstractions.Schedules.Repeating(), (sender, args) =>
        {
          // The archive is read once per tick, so the queued work item uses one instance even if
          // _archive is replaced meanwhile.
          var archive = _archive;
          // The counter work runs on a pool thread so the timer callback returns at once;
          // exceptions are logged and the timer goes on.
          ThreadPool.QueueUserWorkItem(state =>
          {
            try
            {
              var enqueued = AppServices.ChannelProcessor.EnqueuedFramesCount;
              var shrunk = AppServices.ChannelProcessor.ShrunkFramesCount;
              var analysed = AppServices.ChannelProcessor.GetAnalysedFramesCount();
              var queue = archive != null ? archive.GetQueue() : null;
              var queueCount = queue != null ? queue.GetCount() : 0;
              var queueSizeMb = queue != null ? queue.GetSizeMb() : 0;
              // Frames written are frames that left the queue: previous size minus current size
              // plus new arrivals; with 100 queued before, 80 now and 30 newly enqueued, 50 were
              // written.
              var written = lastQueueCount - queueCount + (enqueued - lastEnqueued);
              var framesRead = ArchiveEngine.ArchiveSystem.FramesReadCount;
              // Save speed in bytes per second converted to MB per second; 0 without an archive.
              var writeSpeed = archive != null ? archive.GetSaveSpeed() / (1024.0 * 1024.0) : 0d;
              var shrunkDelta = shrunk - lastShrunk;
              zeroSpeedDetector.AddValue(writeSpeed);
              shortFlow.AddValueToFlow(shrunkDelta);
              longFlow.AddValueToFlow(shrunkDelta);
              // GetValueOrDefault gives 0 while the flow statistics have no value yet.
              var averageShrinkSpeed5 = shortFlow.FlowPerSecond.GetValueOrDefault();
              var averageShrinkSpeed30 = longFlow.FlowPerSecond.GetValueOrDefault();
              countersLog.Info(string.Format(
                "T={0}\t An={1,5} Enq={2,5}\t Shr={3,5}\t ArcQSize={4,5}\t ArchQSizeMb={5,5}\t Wr={6,5}\t Fr={7,5}\t DbL={8,5}\t DbM={9,5}\t DbH={10,5}\t DbU={11,5}\t AvgShrSpeedIn5Sec={12,5:0.00}\t AvgShrSpeedIn30Sec={13,5:0.00}\t WriteSpeed={14,5:0.00}\t ZeroSpeedAlarm={15,3}",
                DateTime.Now.ToString("dd.MM HH:mm:ss"), analysed - lastAnalysed, enqueued - lastEnqueued, shrunkDelta,
                queueCount, queueSizeMb, written, framesRead - lastFramesRead,
                ArchiveEngine.DatabaseCounters.LowPriorityCount, ArchiveEngine.DatabaseCounters.MediumPriorityCount,
                ArchiveEngine.DatabaseCounters.HighPriorityCount, ArchiveEngine.DatabaseCounters.UrgentCount,
                averageShrinkSpeed5, averageShrinkSpeed30, writeSpeed, zeroSpeedDetector.GetAlarmCount()));
              lastEnqueued = enqueued;
              lastShrunk = shrunk;
              lastAnalysed = analysed;
              lastQueueCount = queueCount;
              lastFramesRead = framesRead;
              if (_overloadCountersEnabled)
              {
                // Reads the property only for its side effects: it logs the overload counters and
                // resets them.
                _ = CurrentSubSystemStates;
              }
            }
            catch (Exception ex)
            {
              AppServices.Logger.LogException(ex, "Erreo when writing ArchCounters");
            }
          });
        }, _scheduler);
      }
    }

    /// <summary>
    /// Deletes the init counter and network problem marker files under _settingsLock, so the next
    /// start counts from 1 and tries the network server again; errors are logged.
    /// </summary>
    public void ResetStartCounters()
    {
      _log.Info("reset and remove init counter and NetworkServerInitProblemsDetectorFilePath");
      lock (_settingsLock)
      {
        try
        {
          AppServices.FileHelper.DeleteFile(AppServices.ServerPaths.InitCounterFilePath);
          AppServices.FileHelper.DeleteFile(AppServices.ServerPaths.NetworkServerInitProblemsFilePath);
        }
        catch (Exception ex)
        {
          AppServices.Logger.LogException(ex, "");
        }
      }
    }

    /// <summary>
    /// Always false; nothing in this class reads it.
    /// </summary>
    protected bool IsDebugMode => false;

    /// <summary>
    /// Timers made here share the server scheduler, so this works only after StartServer has
    /// created it.
    /// </summary>
    AppServices.IPeriodicTimer AppServices.WrappedCommandHandler.CreateTimer(TimeSpan interval, Scheduling.Schedule schedule, EventHandler handler)
    {
      return _updateConfig.GetTimerFactory().CreateTimer(interval, schedule, handler, _scheduler);
    }

    /// <summary>
    /// Temperature processors are created before the channels start and attached to the real-time
    /// channels afterwards, when those exist.
    /// </summary>
    void AppServices.WrappedCommandHandler.StartChannels()
    {
      Console.WriteLine("%%% Getting started channels.");
      _log.Info("%%% Getting started channels.");
      var temperatureProcessors = CreateFrameTemperatureProcessors();
      // A first start starts every channel; a later start restarts only if the last config diff
      // changed channels or the manager asks for a restart, whose flag is cleared here.
      if (_channelsManager.IsFirstStart())
      {
        _channelsManager.StartAllChannels();
      }
      else if (_channelsChanged || _channelsManager.IsRestartRequired())
      {
        if (_channelsManager.IsRestartRequired())
          _channelsManager.SetRestartRequired(false);
        _channelsManager.RestartChannels();
      }

      // Processors are started on every call, whether channels were started, restarted or left
      // alone.
      _channelProcessorsStarter.StartProcessors((AppServices.IChannelProcessors)_channelProcessorsHost);
      SetupFrameTemperatureReceivers(temperatureProcessors);
      Console.WriteLine("%%% Compleunation of the launch of the channels.");
      _log.Info("%%% Compleunation of the launch of the channels.");
    }

    /// <summary>
    /// One failing channel, for example one with no real-time channel yet, throws out of the loop,
    /// so the channels after it get no receiver; the error is logged.
    /// </summary>
    private void SetupFrameTemperatureReceivers(Dictionary<Guid, AppServices.FrameTemperatureProcessor> processors)
    {
      try
      {
        foreach (var pair in processors)
          _rtChannelsController.GetRealTimeCameraChannel(pair.Key).FrameTemperatureReceiver = (Abstractions.IFrameTemperatureReceiver)pair.Value;
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Setup frame temperature receiver error.");
      }
    }

    /// <summary>
    /// Builds a processor for each enabled thermal channel, reusing and updating one from the
    /// registry when it exists, otherwise creating and registering a new one; on an exception the
    /// channels handled so far are returned.
    /// </summary>
    private Dictionary<Guid, AppServices.FrameTemperatureProcessor> CreateFrameTemperatureProcessors()
    {
      var processors = new Dictionary<Guid, AppServices.FrameTemperatureProcessor>();
      try
      {
        foreach (var channel in _channelsConfigReader.SecChannels)
        {
          if (AppServices.ThermalChannelHelper.IsThermalChannel((Abstractions.IChannelInfo)channel) && !channel.IsDisabled)
          {
            var registry = (AppServices.TemperatureProcessorsRegistry)_processorsRegistry.GetTemperatureProcessors();
            var processor = registry.Find(channel.Id);
            var thermalSettings = AppServices.ThermalChannelHelper.GetThermalSettings((Abstractions.IChannelInfo)channel);
            if (processor != null)
            {
              var existing = (AppServices.FrameTemperatureProcessor)processor;
              existing.UpdateSettings(thermalSettings);
              processors[channel.Id] = existing;
            }
            else
            {
              var created = new AppServices.FrameTemperatureProcessor(channel.Name, thermalSettings);
              processors[channel.Id] = created;
              registry.Add(channel.Id, created);
            }
          }
        }

        return processors;
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Frame temperature processors creating error");
      }

      return processors;
    }

    /// <summary>
    /// Network drives are connected only on a first start; with no drives in the settings it
    /// returns before logging anything.
    /// </summary>
    void AppServices.WrappedCommandHandler.ConnectNetworkDrives()
    {
      try
      {
        if (!_channelsManager.IsFirstStart())
        {
          _log.Info("%%% ignore the separation of network drives, since the server is not restarted.");
          return;
        }

        if (ServerSettings?.networkDrives == null || ServerSettings.networkDrives.Count <= 0)
          return;
        Console.WriteLine("%%% We begin to solve network drives.");
        _log.Info("%%% We begin to solve network drives.");
        // Sharing support depends on the edition in the settings; otherwise only a message is
        // written and no drive is connected.
        if (BrirarelEditionCapabilities.IsSupportNetworkSharing(ServerSettings.BrirarelEdition))
        {
          foreach (var networkDrive in ServerSettings.networkDrives)
          {
            var driveManager = _updateConfig.GetDriveManager();
            // The drive manager is asked per drive, and the run-as-user flag defaults to false
            // when settings are missing.
            var runNotAsSystem = ServerSettings?.IsServerRunNotAsSystem ?? false;
            driveManager.ConnectNetworkDrive(networkDrive, runNotAsSystem);
          }
        }
        else
        {
          Console.WriteLine("%%% Mistake.In Linux you can not share network drives.");
          _log.Info("%%% Mistake.In Linux you can not share network drives.");
        }

        Console.WriteLine("%%% Complete allocating network drives.");
        _log.Info("%%% Complete allocating network drives.");
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "f685ee68-ec79-41c7-9833-e9cfd206a955");
      }
    }

    /// <summary>
    /// A first start opens the archive; later starts only register the current channels with the
    /// archive already open.
    /// </summary>
    void AppServices.WrappedCommandHandler.InitializeArchive()
    {
      if (_channelsManager.IsFirstStart())
      {
        Console.WriteLine("%%% The initialization of the archive.");
        _log.Info("%%% The initialization of the archive.");
        StartArchive();
        return;
      }

      RegisterArchiveChannels();
    }

    /// <summary>
    /// Loads or creates the archive config, opens the archive and its drives, registers channels
    /// and wires the processors host to it; config failures throw, archive open failures set
    /// ArchiveError and return.
    /// </summary>
    private void StartArchive()
    {
      try
      {
        AppServices.Logger.GetLogger("ArchiveActions").Info("We begin initialization of the archive");
        var archiveConfigPath = AppServices.ServerPaths.GetArchiveConfigPath();
        ArchiveConfig archiveConfig = null;
        // A missing config file means a fresh installation: a new config with the current time as
        // its start time is created and initialized.
        if (!AppServices.FileHelper.FileExists(archiveConfigPath))
        {
          AppServices.Logger.GetLogger("ArchiveActions").Info(string.Format("Not found file archive configuration {0} - Create new", archiveConfigPath));
          archiveConfig = new ArchiveConfig(archiveConfigPath) { NewArchiveStartTime = DateTime.UtcNow };
          ArchiveEngine.ArchiveDrivesManager.InitializeConfig(archiveConfig);
        }
        else
        {
          archiveConfig = ArchiveConfig.Deserialize(archiveConfigPath, archiveConfigPath);
          if (archiveConfig == null)
          {
            AppServices.Logger.GetLogger("ArchiveActions").Info("Error reading the main configuration of the archive.");
            throw new Exception("Error reading the main archive configuration");
          }

          // A config from before the start time existed gets the current time.
          if (!archiveConfig.NewArchiveStartTime.HasValue)
            archiveConfig.NewArchiveStartTime = DateTime.UtcNow;
        }

        // A password from the provider replaces the one in the config before it is saved.
        if (_databasePasswordProvider.TryGetPassword(out var databasePassword))
          archiveConfig.FirebirdConfig.Password = databasePassword;
        // Serialize reports failure by returning false, which is turned into an exception and
        // rethrown by the outer catch.
        if (!archiveConfig.Serialize())
        {
          AppServices.Logger.GetLogger("ArchiveActions").Info("Error save basic archive configuration");
          throw new Exception("Error save basic archive configuration");
        }

        _archive = null;
        try
        {
          // An empty archive id marks a new archive: it gets a new id and the old version file is
          // deleted so no old version marker applies to it.
          var isNewArchive = archiveConfig.ArchiveId == Guid.Empty;
          if (isNewArchive)
          {
            archiveConfig.ArchiveId = Guid.NewGuid();
            AppServices.Logger.GetLogger("ArchiveActions").Info(string.Format("Created a new archive with ID = {0}", archiveConfig.ArchiveId));
            try
            {
              AppServices.FileHelper.DeleteFile(AppServices.ServerPaths.GetArchiveVersionFilePath());
            }
            catch (Exception ex)
            {
              AppServices.Logger.LogException(ex, "");
            }
          }

          var supportOldVersion = !archiveConfig.FirebirdConfig.DisableForOldVersion;
          _archive = new ArchiveEngine.ArchiveSystem(archiveConfig, supportOldVersion, _updateConfig.GetDriveManager(), _archiveAccess, _commonConfigController);
          // The owner is registered before Open so the archive knows it when it opens.
          _archive.RegisterOwner(_archiveOwnerId, true);
          _archive.Open();
          // Saved again so that a newly assigned archive id is on disk.
          if (!archiveConfig.Serialize())
          {
            AppServices.Logger.GetLogger("ArchiveActions").Info("Error save basic archive configuration 2");
            throw new Exception("Error save basic archive configuration 2");
          }

          ArchiveEngine.ArchiveDrivesManager.Initialize(_updateConfig.GetDriveManager());
          AppServices.Logger.GetLogger("ArchiveActions").Info("We start processing logical disks.");
          var removedDriveIds = new List<Guid>();
          var removedDriveNames = new List<string>();
          // BackupConfigs takes the same lock, so a backup never reads a drives list halfway
          // through preparation; PrepareDrives fills the lists of removed drive ids and names that
          // AttachDrives uses.
          lock (_settingsLock)
          {
            ArchiveEngine.ArchiveDrivesManager.PrepareDrives(_updateConfig.GetDriveManager(), ServerSettings.archiveDrivesList, ServerSettings.archiveDrivesList, removedDriveIds, removedDriveNames, archiveConfig, _archiveOwnerId);
            _serverSettingsStorage.Save(ServerSettings);
          }

          CheckNetworkDrivesDatabase();
          var channelNameResolver = new ArchiveEngine.ChannelNameResolver(_commonConfigController, archiveConfig);
          ArchiveEngine.ArchiveDrivesManager.AttachDrives(_archive, channelNameResolver, ServerSettings.archiveDrivesList, ServerSettings.archiveDrivesList, removedDriveIds, removedDriveNames, archiveConfig, _archiveOwnerId);
          try
          {
            // Writes one double into the archive version file; a failure is only logged and the
            // archive keeps running.
            using (var stream = new MemoryStream())
            {
              using (var writer = new BinaryWriter(stream))
              {
                writer.Write(1.24);
              }

              AppServices.FileHelper.WriteAllBytes(AppServices.ServerPaths.GetArchiveVersionFilePath(), stream.ToArray());
            }
          }
          catch (Exception ex)
          {
            AppServices.Logger.LogException(ex, "");
          }

          // Existing archives get their files sorted; a new archive has none.
          if (!isNewArchive)
          {
            AppServices.Logger.GetLogger("ArchiveActions").Info("We sort archive files.");
            _archive.FileStorage.SortFiles();
          }
        }
        catch (Exception ex)
        {
          AppServices.Logger.GetLogger("ArchiveActions").Error(ex, "Failed to run the archive.");
          AppServices.Logger.LogException(ex, "Failed to run the archive.");
          _serviceBase.SetServerState(ServerStates.ArchiveError);
          return;
        }

        RegisterArchiveChannels();
        // The drives hold the archive now (its id saved): AppThread backs the configs up to them too.
        _configChanged = true;
        // The monitoring thread that can reboot the machine runs only when the archive config asks
        // for it.
        if (_archive.Config != null && _archive.Config.IsRebootIfArchiveProblemDetected)
          ThreadWrapper.RunWithParameter(_archive, MonitorArchive, "Archive Monitoring Thread");
      }
      catch (DatabaseException)
      {
        throw;
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Failed to download the archive configuration from the file.");
        throw;
      }

      _archiveInfoSender = new ArchiveInfoToStorageSender(_archive, _singleServerConfigReader);
      _channelProcessorsStarter = new ServerServices.ChannelProcessorsStarter(_commonConfigController, _ediChannelDataController, _serverId);
      // The processors host gets the archive as reader and writer and the config service as
      // replication archive provider; StartChannels later starts processors through the starter
      // created here.
      _channelProcessorsHost.Initialize((AppServices.IArchiveReader)_archive, (AppServices.IArchiveWriter)_archive, (IReplicationArchiveProvider)_serverConfigService);
      var statisticsSource = new ArchiveEngine.ArchiveStatisticsSource(_archive);
      AppServices.ArchiveStatisticsRegistry.GetInstance().Register(statisticsSource);
    }

    /// <summary>
    /// Checks whether the database can be written on network drives, only when at least one archive
    /// drive is a network drive; an empty list returns at once, and errors are only logged.
    /// </summary>
    private void CheckNetworkDrivesDatabase()
    {
      try
      {
        if (ServerSettings.archiveDrivesList.All(drive => drive.DriveType != DriveType.Network))
          return;
        AppServices.Logger.GetLogger("ArchiveActions").Info("Network disks used by the archive system are found.We check the ability to record the database.");
        _updateConfig.GetDriveManager().CheckDatabaseOnNetworkDrives();
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Error checking the database configuration file to use network drives");
      }
    }

    /// <summary>
    /// Registers local channels, reserved channels and remote channels with the archive, updates
    /// channels this server held before, and applies them all at once at the end.
    /// </summary>
    private void RegisterArchiveChannels()
    {
      var thinningRules = _thinningRulesProvider.GetThinningRules();
      // The channels lock is held while the manager's list is read, since StopChangedChannels
      // clears it under the same lock.
      lock (_channelsManager.GetChannelsLock())
      {
        foreach (var channel in _channelsManager.GetChannels())
        {
          var archiveSettings = ArchiveEngine.ChannelArchiveSettings.Create(channel, thinningRules);
          _archive.AddChannel(_archiveOwnerId, channel.Id, channel.Name, ArchiveChannelType.Camera, archiveSettings);
        }
      }

      foreach (var channel in _reservationManager.GetAllReservedChannels())
      {
        var archiveSettings = ArchiveEngine.ChannelArchiveSettings.Create(channel, thinningRules);
        _archive.AddChannel(_archiveOwnerId, channel.Id, channel.Name, ArchiveChannelType.Camera, archiveSettings);
      }

      // Remote channels are added with thinning disabled instead of the configured rules.
      foreach (var channel in _channelsManager.GetRemoteChannels())
      {
        var archiveSettings = new ArchiveEngine.ChannelArchiveSettings();
        var thinningMode = ArchiveEngine.ThinningMode.Disabled;
        archiveSettings.SetThinningMode(thinningMode);
        _archive.AddChannel(_archiveOwnerId, channel.Id, channel.Name, ArchiveChannelType.Camera, archiveSettings);
      }

      // A failure while updating previous channels is logged and does not prevent ApplyChannels
      // below.
      try
      {
        foreach (var channel in _commonConfigController.GetCommonConfig().GetServerPreviousChannels(ServerId))
        {
          var archiveSettings = ArchiveEngine.ChannelArchiveSettings.Create(channel, thinningRules);
          _archive.UpdatePreviousChannel(channel.Id, channel.Name, ArchiveChannelType.Camera, archiveSettings);
        }
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Error during update thinning rules on previous server with archive");
      }

      _archive.ApplyChannels();
    }

    /// <summary>
    /// Falls back to default settings when none are stored, then applies the command-line gateway
    /// port.
    /// </summary>
    void AppServices.WrappedCommandHandler.LoadServerSettings()
    {
      ServerSettings = _singleServerConfigReader.TryGetServerSettings();
      if (ServerSettings == null)
        ServerSettings = CreateDefaultServerSettings();
      ApplyCommandLineGatewayPort();
      Console.WriteLine("%%% loaded the server configuration.");
      _log.Info("%%% loaded the server configuration.");
    }

    /// <summary>
    /// Multicast first, then the external event threads, then the RTSP and ONVIF servers, each of
    /// which starts only once.
    /// </summary>
    void AppServices.WrappedCommandHandler.StartExternalServices()
    {
      StartMulticastServer();
      Console.WriteLine("%%% Start Stream Starting to obtain external events.");
      _log.Info("%%% Start Stream Starting to obtain external events.");
      RealTimeCameraChannel.RunEventProcessorsThreads();
      Console.WriteLine("%%% End of streaming to obtain external events.");
      _log.Info("%%% End of streaming to obtain external events.");
      StartRtspServer();
      StartOnvifServer();
    }

    /// <summary>
    /// Starts the multicast server on a first start or when none exists, and refreshes the running
    /// one otherwise; nothing happens when multicast is off.
    /// </summary>
    private void StartMulticastServer()
    {
      if (IsMulticastEnabled)
      {
        if (_channelsManager.IsFirstStart() || _multicastServer == null)
        {
          _log.Info("%%% Running Multicast Server.");
          try
          {
            // A positive multicast port in the settings replaces the main stream's port before the
            // firewall ports are opened.
            if (ServerSettings.MulticastPort > 0 && _cameraStreamSettingsProvider is CameraStreamSettingsProvider streamSettings)
              streamSettings.MulticastPorts[StreamTypes.Main] = ServerSettings.MulticastPort;
            var firewall = _updateConfig.GetFirewall();
            // Each stream type's UDP port is opened only when it is positive.
            if (_cameraStreamSettingsProvider.GetMulticastPort(StreamTypes.Main) > 0)
              firewall.OpenUdpPort(_cameraStreamSettingsProvider.GetMulticastPort(StreamTypes.Main), "BRIRAREL_MULTICAST_PORT");
            if (_cameraStreamSettingsProvider.GetMulticastPort(StreamTypes.Alternative) > 0)
              firewall.OpenUdpPort(_cameraStreamSettingsProvider.GetMulticastPort(StreamTypes.Alternative), "BRIRAREL_MULTICAST_ALT_PORT");
            if (_cameraStreamSettingsProvider.GetMulticastPort(StreamTypes.SecondAlternative) > 0)
              firewall.OpenUdpPort(_cameraStreamSettingsProvider.GetMulticastPort(StreamTypes.SecondAlternative), "BRIRAREL_MULTICAST_SECOND_ALT_PORT");
            if (_cameraStreamSettingsProvider.GetMulticastPort(StreamTypes.ThirdAlternative) > 0)
              firewall.OpenUdpPort(_cameraStreamSettingsProvider.GetMulticastPort(StreamTypes.ThirdAlternative), "BRIRAREL_MULTICAST_THIRD_ALT_PORT");
            _multicastServer = new ServerServices.MulticastServer(_updateConfig, _channelsConfigReader, "MulticastServer", ServerSettings.MulticastInterfaceMacAddress, _cameraStreamSettingsProvider);
            ((AppServices.IStartable)_multicastServer).Start();
          }
          catch (OutOfMemoryException)
          {
            throw;
          }
          catch (Exception ex)
          {
            _log.Error(ex, "The launch of the Multicast server failed.");
          }
        }
        else
        {
          _multicastServer.Refresh();
        }
      }
    }

    /// <summary>
    /// Watches the archive write counter every 30 seconds and reboots the machine after five checks
    /// in a row without a change, about two and a half minutes of no writes.
    /// </summary>
    private void MonitorArchive(ThreadArgs args)
    {
      try
      {
        var unchangedCount = 0;
        // Starts at 0, so an archive whose counter is still 0 at the first check counts that check
        // as unchanged.
        var lastWriteCounter = 0;
        var archive = args.Parameter as ArchiveEngine.ArchiveSystem;
        if (archive == null)
        {
          AppServices.Logger.LogError("arsdfsfssffssfsf");
          return;
        }

        var tick = Environment.TickCount;
        while (!_stopArchiveMonitoring)
        {
          if (AppServices.TimeHelper.IsElapsed(tick, 30000d))
          {
            tick = Environment.TickCount;
            if (archive.WriteCounter == lastWriteCounter)
            {
              unchangedCount++;
              // More than 4 means the fifth unchanged check; any change resets the count to 0.
              if (unchangedCount > 4)
              {
                AppServices.Logger.LogError("An error in the archiving system was detected, a computer cannot be overloaded.");
                _updateConfig.GetPowerManager().Reboot();
                return;
              }
            }
            else
            {
              unchangedCount = 0;
            }

            lastWriteCounter = archive.WriteCounter;
          }
          else
          {
            // Between checks the loop sleeps one second, so a stop request is seen within about a
            // second.
            ThreadUtils.SleepSmart(1000);
          }
        }
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "ohglsye");
      }
    }

    /// <summary>055's remote analytics follows the channels' starts from here on (before they start): a channel a video
    /// analytics server analyses gets its analyser, which sends it there.</summary>
    private void StartRemoteAnalytics(AppServices.ServiceProvider services)
    {
      // A failure to start remote analytics is logged and ConfigureServices goes on.
      try
      {
        services.GetService<global::ServerCore.RemoteAnalyticsServiceBase>().Start();
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Starting the remote analytics failed.");
      }
    }

    /// <summary>
    /// With a push agent, a started channel is added when it pushes to the cloud and removed
    /// otherwise, so the agent follows config changes on each start.
    /// </summary>
    private void OnRtChannelStarted(Guid channelId)
    {
      var channel = _channelsConfigReader.FindChannelConfig(channelId).ChDef;
      if (_pushAgent != null)
      {
        if (channel.PushToCloud)
        {
          _pushAgent.AddChannel(channel.Id);
          return;
        }

        _pushAgent.RemoveChannel(channel.Id);
      }
    }

    /// <summary>
    /// Stops reserving on available servers, stops its multicast sub-streams and removes it from
    /// the push agent.
    /// </summary>
    private void OnRtChannelStopped(Guid channelId)
    {
      var channel = _channelsConfigReader.FindChannelConfig(channelId).ChDef;
      _reservationManager.StopReserveAvailableServers(channelId);
      if (_multicastServer != null && channel.MulticastEnabled)
      {
        foreach (var subStream in channel.ExtractSubStreamParameters())
          _multicastServer.StopStream(channelId, subStream.StreamType);
      }

      if (_pushAgent != null && channel.PushToCloud)
        _pushAgent.RemoveChannel(channel.Id);
    }

    /// <summary>
    /// Set as the logger's critical error hook in Start2; reporting and release are in separate try
    /// blocks so a failed report still releases.
    /// </summary>
    private void OnCriticalError()
    {
      try
      {
        AppServices.ServerProblemsDetector.Report(ServerProblems.CriticalError);
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "");
      }

      try
      {
        Release();
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "");
      }
    }

    /// <summary>
    /// Runs on Start2's long-running task; IncrementStartCounter comes first so a crash during the
    /// rest still counts toward the blocking limit.
    /// </summary>
    private void StartServer()
    {
      IncrementStartCounter();
      _earlyStartService.Start();
      // The beep notifier must exist before AppThread starts, since each pass ticks it.
      _statusBeepNotifier = new StatusBeepNotifier(_serverInfoGetter);
      _systemEventsChannel = new ServerRealTimeSystemEventsChannel();
      _systemActionExecutor = new SystemActionExecutor(_commonConfigController, _systemEventsChannel);
      _systemActionExecutor.SubscribeOnSystemEvents();
      _log = AppServices.LogManager.GetLogger();
      ThreadWrapper.Run(AppThread, "GalsaVel appThread");
      // Settings events are off while the saved state and the server config load, and are turned
      // back on after.
      Abstractions.SettingsEvents.Enabled = false;
      var schedulerFactory = _updateConfig.GetSchedulerFactory();
      _scheduler = schedulerFactory.CreateScheduler();
      _scheduler.Start();
      ConfigFilesMigrator.MoveConfigFiles();
      _serviceBase.LoadState();
      // Sets _serverPorts and _serverId; the diagnostics and the server id registration below
      // depend on them.
      InitializeServerConfig(_serverConfigProvider);
      Abstractions.SettingsEvents.Enabled = true;
      var serverInfoAdapter = new ServerServices.ServerInfoAdapter((AppServices.IServerInfoSource)_serverInfoGetter);
      var gpuDiagnostic = AppServices.DiagnosticsFactory.CreateGpuDiagnostic();
      var cpuDiagnostic = AppServices.DiagnosticsFactory.CreateCpuDiagnostic();
      var memoryDiagnostic = AppServices.DiagnosticsFactory.CreateMemoryDiagnostic();
      var serverDiagnostic = AppServices.DiagnosticsFactory.CreateServerDiagnostic((AppServices.IServerInfoSource)serverInfoAdapter);
      var diskDiagnostic = AppServices.DiagnosticsFactory.CreateDiskDiagnostic();
      var channelsDiagnostic = AppServices.DiagnosticsFactory.CreateChannelsDiagnostic(_channelsConfigReader, _rtChannelsController);
      var streamsDiagnostic = AppServices.DiagnosticsFactory.CreateStreamsDiagnostic(_channelsConfigReader, _rtChannelsController);
      var reservingDiagnostic = AppServices.DiagnosticsFactory.CreateReservingDiagnostic(_channelsConfigReader, _rtChannelsController, _serversConfigReader);
      var frameRateDiagnostic = AppServices.DiagnosticsFactory.CreateFrameRateDiagnostic(_channelsConfigReader, _rtChannelsController);
      ((AppServices.DiagnosticsHost)_diagnosticsHost).Register<AppServices.IDiagnostic>(cpuDiagnostic);
      ((AppServices.DiagnosticsHost)_diagnosticsHost).Register<AppServices.IDiagnostic>(diskDiagnostic);
      ((AppServices.DiagnosticsHost)_diagnosticsHost).Register<AppServices.IDiagnostic>(serverDiagnostic);
      ((AppServices.DiagnosticsHost)_diagnosticsHost).Register<AppServices.IDiagnostic>(memoryDiagnostic);
      ((AppServices.DiagnosticsHost)_diagnosticsHost).Register<AppServices.IDiagnostic>(streamsDiagnostic);
      ((AppServices.DiagnosticsHost)_diagnosticsHost).Register<AppServices.IDiagnostic>(channelsDiagnostic);
      ((AppServices.DiagnosticsHost)_diagnosticsHost).Register<AppServices.IDiagnostic>(reservingDiagnostic);
      ((AppServices.DiagnosticsHost)_diagnosticsHost).Register<AppServices.IDiagnostic>(frameRateDiagnostic);
      // The GPU diagnostic may be unavailable and is then left out.
      if (gpuDiagnostic != null)
        ((AppServices.DiagnosticsHost)_diagnosticsHost).Register<AppServices.IDiagnostic>(gpuDiagnostic);
      AppServices.HardwareIdHolder.SetHardwareId(_updateConfig.GetHardwareInfo().GetHardwareId());
      _channelProcessorsHost.SetEnabled(true);
      TaskLauncher.RunLongRunningTaskAsync(_actionConfigGenerator.GenerateActionConfig, "Exception during task execution");
      // Uses ServerId, which InitializeServerConfig has set by now.
      AppServices.InitiatorConverter.SetServerId(ServerId);
      AppServices.ServerStartupTracker.Complete();
      var startedEvent = CoreEvent.CreateSystemEvent(new ServerStartedEvent(),
        AppServices.InitiatorConverter.ToEventInitiator(SystemInitiatorTypes.Server), EventCategories.None);
      GenerateEvent(startedEvent);
      _lateStartService.Start();
    }

    /// <summary>
    /// Backs up configs after a change or every 43200000 ms (12 hours), saves state when due and
    /// ticks the helpers about once a second; an exception is logged and the loop goes on.
    /// </summary>
    private void AppThread(ThreadArgs args)
    {
      var tick = Environment.TickCount;
      while (args.IsNotCanceled && !_stopAppThread)
      {
        try
        {
          if (_configChanged || AppServices.TimeHelper.IsElapsed(tick, 43200000d))
          {
            // Cleared before the backup, so a change arriving during the backup triggers another
            // one.
            _configChanged = false;
            tick = Environment.TickCount;
            BackupConfigs();
          }

          _serviceBase.SaveIfDue(1000);
          _memoryLeakSimulator.Tick();
          _statusBeepNotifier.Tick();
          _garbageCollectionService.CollectGarbage();
          ThreadUtils.SleepSmart(1000);
        }
        catch (Exception ex)
        {
          AppServices.Logger.LogException(ex, "sifgodfmvfnfdvjdffjd");
        }
      }
    }

    /// <summary>
    /// Logs whether the legacy and current config files exist; the single server config path is
    /// relative to the current directory.
    /// </summary>
    private void LogConfigFiles()
    {
      var applicationLog = AppServices.Logger.GetLogger("Application");
      var legacyServerIdPath = Path.Combine(AppServices.ServerPaths.LegacyConfigDirectory, "ServerId");
      var legacyServerIdExists = File.Exists(legacyServerIdPath);
      var legacyCommonConfigPath = Path.Combine(AppServices.ServerPaths.LegacyConfigDirectory, "Current.CmnConf");
      var legacyCommonConfigExists = File.Exists(legacyCommonConfigPath);
      applicationLog.Info("legacy files: " + string.Format("\n\t 1) serverId: ({0}) - {1}", legacyServerIdPath, legacyServerIdExists)
                                           + string.Format("\n\t 2) cmnConf: ({0}) - {1}", legacyCommonConfigPath, legacyCommonConfigExists));
      var serverIdPath = Path.Combine(AppServices.ServerPaths.GetConfigDirectory(), "ServerId");
      var serverIdExists = File.Exists(serverIdPath);
      var commonConfigPath = Path.Combine(AppServices.ServerPaths.GetConfigDirectory(), "Current.CmnConf");
      var commonConfigExists = File.Exists(commonConfigPath);
      var singleServerConfigPath = Path.Combine("ServerConfigs", "ServerConfigs", "SingleServerConfig.CmnConf");
      var singleServerConfigExists = File.Exists(singleServerConfigPath);
      applicationLog.Info("current files: " + string.Format("\n\t 1) serverId: ({0}) - {1}", serverIdPath, serverIdExists)
                                            + string.Format("\n\t 2) cmnConf(2.1 and less): ({0}) - {1}", commonConfigPath, commonConfigExists)
                                            + string.Format("\n\t 3) singleServerConf: ({0}) - {1}", singleServerConfigPath, singleServerConfigExists));
    }

    private void InitializeServerConfig(ServerServices.ServerConfigProvider serverConfigProvider)
    {
      LogConfigFiles();
      var portSettings = _singleServerConfigReader.GetPortSettings();
      // The command line wins unless it gives -1; a resulting 0 becomes 8080, so with no
      // command-line port and 0 in the settings the server uses 8080.
      var port = _commandLineArgs.ServerPort != -1 ? _commandLineArgs.ServerPort : portSettings.GetPort();
      if (port == 0)
        port = 8080;
      // The SSL port follows the same rule, with the default SSL port in place of 0.
      var sslPort = _commandLineArgs.ServerSslPort != -1 ? _commandLineArgs.ServerSslPort : portSettings.GetSslPort();
      if (sslPort == 0)
        sslPort = AppServices.DefaultPorts.SslPort;
      _serverPorts = new AppServices.ServerInfo2(port, sslPort);
      _serverId = _singleServerConfigReader.TryGetServerId();
      // A server with no stored id generates one through the settings storage and logs it.
      if (_serverId == Guid.Empty)
      {
        _serverId = _serverSettingsStorage.GenerateServerId();
        _configStorageLog.Info(string.Format("generate new serverId = {0}", _serverId));
      }

      // The config service is created with the final ports, and its handlers route received
      // configs, availability and channel start and stop requests back into this class.
      _serverConfigService = serverConfigProvider.CreateServerConfigService(_serverPorts);
      _serverConfigService.SetConfigReceivedHandler(OnSingleServerConfigReceived);
      _serverConfigService.SetAvailabilityChangedHandler(OnAvailabilityChanged);
      _serverConfigService.SetStartChannelHandler(OnStartChannelRequested);
      _serverConfigService.SetStopChannelHandler(OnStopChannelRequested);
      var commonConfig = _singleServerConfigReader.TryGetSingleServerConfig()?.Config;
      if (commonConfig != null)
      {
        _configStorageLog.Info("read init singeServer-config, " + string.Format("RevId: {0}, channelsCount: {1}", commonConfig.RevId, commonConfig.ChannelsConfig.SecChannelsCount));
        LogSingleServerConfig(commonConfig);
      }
      else
      {
        _configStorageLog.Info("init singeServer-config not exist!");
      }

      _commonConfigController.OnConfigChanged();
    }

    /// <summary>
    /// The flag is raised only for the time the received config is handed to the controller.
    /// </summary>
    private void OnSingleServerConfigReceived(SingleServerConfig config)
    {
      _singleServerConfigUpdating = true;
      ApplyCommonConfig(config.Config);
      _singleServerConfigUpdating = false;
    }

    /// <summary>A config revision the config storage's synchronizer pulled (010): applied as one the server's config service receives.</summary>
    internal void ReceiveStorageConfig(SingleServerConfig config) => OnSingleServerConfigReceived(config);

    /// <summary>The ports the server runs on (its config's or the command line's).</summary>
    internal AppServices.ServerInfo2 Ports => _serverPorts;

    private void ApplyCommonConfig(CommonConfig config)
    {
      _commonConfigController.SetCommonConfig(config);
    }

    /// <summary>
    /// Only Available enables the server flag; every other status disables it.
    /// </summary>
    private void OnAvailabilityChanged(AvailabilityStatus status)
    {
      var available = status == AvailabilityStatus.Available;
      _serverFlagHolder.SetEnabled(available);
    }

    private void OnStopChannelRequested(Guid channelId)
    {
      _rtChannelsController.StopRtChannel(channelId);
    }

    private void OnStartChannelRequested(Guid channelId)
    {
      _rtChannelsController.StartRtChannel(channelId);
    }

    /// <summary>
    /// Runs under _initLock from OnConfigChanged; it refreshes per-config parts each time and
    /// starts the network side only while _networkServerStarted is false.
    /// </summary>
    public void ReinitializeServer()
    {
      _lastInitTime = DateTime.UtcNow;
      var canStart = true;
      // A blocked server skips the license check and heartbeat but still goes through the rest of
      // the initialization.
      if (IsStartCounterExceeded())
      {
        _serviceBase.SetServerState(ServerStates.IncorrectConfig);
        Console.WriteLine("%%% server is blocked.Perhaps the configuration is incorrect.");
        _log.Info("%%% server is blocked.Perhaps the configuration is incorrect.");
        canStart = false;
      }

      if (canStart)
      {
        // The license check can leave the state at LicenseError; the heartbeat monitor only runs
        // otherwise.
        _channelsManager.CheckLicense();
        if (_serviceBase.GetServerState() != ServerStates.LicenseError)
          _heartbeatMonitor.Start();
      }

      ((IDisposable)_frameProvider)?.Dispose();
      var frameProviderFactory = new RawFrameProviderFactory(_channelsConfigReader);
      _frameProvider = _frameProviderService.CreateFrameProvider(frameProviderFactory);
      // The statistics updater is replaced on each call unless the debug parameters disable it.
      if (!_debugServerParams.DisableStreamStatistic)
      {
        _streamStatisticsUpdater?.Terminate();
        _streamStatisticsUpdater = new StreamStatisticsUpdater(_archiveAccess, _cameraStreamSettingsProvider, ServerId, () => _commonConfigController.GetCommonConfig());
      }
      else
      {
        Console.WriteLine("%%% Update Street Statistics Disabled.");
        _log.Info("%%% Update Street Statistics Disabled.");
      }

      _cameraFrameAttacher.AttachStreamsToCameras();
      try
      {
        // A failed detection is logged and the previous problems stay.
        _serverProblems = AppServices.ServerProblemsDetector.Detect();
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "BFD1C279-EF65-473A-A2E9-7FB0ABDB11C0");
      }

      if (!_networkServerStarted)
      {
        // Loads or creates settings here when the LoadServerSettings step has not set them yet.
        if (ServerSettings == null)
        {
          _serverSettings = _singleServerConfigReader.TryGetServerSettings();
          if (_serverSettings == null)
            _serverSettings = CreateDefaultServerSettings();
        }

        if (ServerSettings == null || ServerSettings.IsPortOpeningEnable == true)
        {
          var firewall = _updateConfig.GetFirewall();
          if (_serverPorts.GetPort() > 0)
          {
            _log.Info(string.Format("start open BRIRAREL_PORT = {0}", _serverPorts.GetPort()));
            firewall.OpenTcpPort(_serverPorts.GetPort(), "BRIRAREL_PORT");
          }

          if (_serverPorts.GetSslPort() > 0)
          {
            _log.Info(string.Format("start open BRIRAREL_PORT_SSL = {0}", _serverPorts.GetSslPort()));
            firewall.OpenTcpPort(_serverPorts.GetSslPort(), "BRIRAREL_PORT_SSL");
          }
        }

        _portsPublisher.SetPorts(_serverPorts);
        // SSL initialization reports whether SSL is usable; the network server start below uses
        // that.
        var sslEnabled = _sslCertificateManager.InitializeSsl(_serverSettings, _serverPorts.GetSslPort());
        // Set before the network server starts, so a failed start is not retried by later
        // reinitializations in this process.
        _networkServerStarted = true;
        // Moves to Ok unless the archive, config or license error state is already set.
        if (!(_serviceBase.GetServerState() == ServerStates.ArchiveError
              || _serviceBase.GetServerState() == ServerStates.IncorrectConfig
              || _serviceBase.GetServerState() == ServerStates.LicenseError))
          _serviceBase.SetServerState(ServerStates.Ok);
        // A blocked server that had network server problems on its last start skips the network
        // server and everything after, including Started and the ready notice.
        if (_serviceBase.GetServerState() == ServerStates.IncorrectConfig)
        {
          if (IsNetworkServerInitProblemDetected())
          {
            _log.Info("Server is blocked, DON'T START NETWORK SERVER, because last started was problems with network server initialization.");
            return;
          }

          _log.Info("Server is blocked, try start NETWORK SERVER.");
        }

        try
        {
          var sslPort = sslEnabled ? _serverPorts.GetSslPort() : -1;
          new AppServices.ServerInfo2(_serverPorts.GetPort(), sslPort);
          // The request handler is given to the network server before it starts, and to the web
          // server after.
          _networkServer.SetRequestProcessorsFactory(_serverConfigService.GetRequestHandler());
          _networkServer.Start(new Gardalor.Network.ServerStartOptions(_serverId, _serverPorts.GetPort()));
          _webServer.SetRequestHandler(_serverConfigService.GetRequestHandler());
        }
        catch (GardalorException ex)
        {
          AppServices.Logger.LogException(ex, "Cannot start a network server.");
          _commandRequest.Terminate(1, "error starting network server");
          return;
        }

        try
        {
          // Detection runs again now that the network server is up.
          _serverProblems = AppServices.ServerProblemsDetector.Detect();
        }
        catch (Exception ex)
        {
          AppServices.Logger.LogException(ex, "BFD1C279-EF65-473A-A2E9-7FB0ABDB11C0");
        }

        var startMessage = string.Format("%%% Start client-server. Port {0}. SSL port {1}", _serverPorts.GetPort(), _serverPorts.GetSslPort());
        Console.WriteLine(startMessage);
        _log.Info(startMessage);
        // UPnP needs an edition that supports it, no UPnP disabled marker file and settings that
        // allow it; missing settings count as allowed.
        if (BrirarelEditionCapabilities.IsSupportUpnp(BrirarelEditionCapabilities.GetCurrentServerEdition())
            && !File.Exists(AppServices.ServerPaths.UpnpDisabledFilePath)
            && (ServerSettings == null || ServerSettings.IsUseUpnp == true))
        {
          var status = "";
          // The state is mapped to the status text published over UPnP; any other state publishes
          // an empty status.
          if (_serviceBase.GetServerState() == ServerStates.LicenseError)
            status = "LicenceError";
          else if (_serviceBase.GetServerState() == ServerStates.IncorrectConfig)
            status = "IncorrectConfig";
          else if (_serviceBase.GetServerState() == ServerStates.Ok)
            status = "OK";
          StartUpnpServer(_serverPorts.GetPort(), status);
          Console.WriteLine("%%% launched a UPNP server.");
          _log.Info("%%% launched a UPNP server.");
        }
        else
        {
          Console.WriteLine("%%% did not start the UPNP server.");
          _log.Info("%%% did not start the UPNP server.");
        }

        if (IsPushAgentEnabled())
        {
          try
          {
            // The channels marked for cloud push in the current config are added at once; later
            // changes come through the channel start and stop handlers.
            _pushAgent = new ServerServices.PushAgent(_channelsConfigReader, ServerSettings.PushServerAddress, ServerSettings.PushServerLogin, ServerSettings.PushServerPassword);
            if (_commonConfigController.GetCommonConfig() != null)
            {
              foreach (var channel in _commonConfigController.GetCommonConfig().ChannelsConfig.SecChannels.Where(x => x.PushToCloud))
                _pushAgent.AddChannel(channel.Id);
            }
          }
          catch (Exception ex)
          {
            AppServices.Logger.LogException(ex, "Cannot start a push agent.");
            Console.WriteLine("Cannot start a push agent.");
          }

          Console.WriteLine("%%% launched Push agent.");
          _log.Info("%%% launched Push agent.");
        }

        // The SMART monitor and gateway start only with the network side.
        StartSmartMonitor();
        StartGateway();
      }
      else
      {
        Console.WriteLine("The server is running.Press any key to stop ...");
      }

      // These steps run on every reinitialization, not only the first one.
      WritePortFile();
      OpenFirebirdPortIfNeeded();
      var commonConfig = _commonConfigController.GetCommonConfig();
      // Requires a common config to be present; its secure connections flag is applied to the
      // network server each time.
      _networkServer.SetOnlySecureConnectionsAllowed(commonConfig.OnlySecureConnectionsAllowedForInternalClients);
      // Exceptions from Started handlers are logged so the ready notice is still sent.
      try
      {
        RaiseStarted();
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "");
      }

      AppServices.StartupNotifier.Notify(AppServices.StartupMessages.Ready.Create());
    }

    /// <summary>
    /// Stores the reset certificate in the settings and saves them before announcing the reset as a
    /// system event.
    /// </summary>
    private void OnSslCertificateReset(SslCertificate certificate)
    {
      _serverSettings.SslCertificate = certificate;
      _serverSettingsStorage.Save(_serverSettings);
      RaiseSslCertificateResetEvent();
    }

    private void RaiseSslCertificateResetEvent()
    {
      var resetEvent = CoreEvent.CreateSystemEvent(new SslCertificateWasResetEvent(),
        AppServices.InitiatorConverter.ToEventInitiator(SystemInitiatorTypes.Server), EventCategories.None);
      GenerateEvent(resetEvent);
    }

    /// <summary>
    /// The command-line port is applied again before the gateway is built, since settings may have
    /// been reloaded after LoadServerSettings.
    /// </summary>
    private void StartGateway()
    {
      ApplyCommandLineGatewayPort();
      // Skipped when the platform lacks gateway support or the settings forbid it.
      if (AppServices.AppInfo.IsGatewayUnsupported || _serverSettings.GatewaySettings.ForbidGateway)
        return;
      GetGatewayServer().Start();
    }

    /// <summary>A positive command-line gateway port overrides the one in the settings, as read at start and as reloaded by the start steps.</summary>
    private void ApplyCommandLineGatewayPort()
    {
      if (_commandLineArgs.GatewayPort > 0)
        ServerSettings.GatewaySettings.Port = _commandLineArgs.GatewayPort;
    }

    /// <summary>
    /// Writes the port as ASCII decimal text, for example 8080, into a file named port in the
    /// application directory; failures are logged.
    /// </summary>
    private void WritePortFile()
    {
      try
      {
        AppServices.FileHelper.WriteAllBytes(Path.Combine(AppServices.AppInfo.GetAppDirectory(), "port"), Encoding.ASCII.GetBytes(_serverPorts.GetPort().ToString()));
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Could not create a port file");
      }
    }

    /// <summary>
    /// Starts only when enabled in the settings and not yet running; the TCP port is opened in the
    /// firewall before the server starts.
    /// </summary>
    private void StartRtspServer()
    {
      if (!ServerSettings.RtspServerSettings.IsEnabled)
        return;
      if (_rtspServer != null)
        return;
      var port = ServerSettings.RtspServerSettings.Port;
      var isMjpegEnabled = ServerSettings.RtspServerSettings.IsMjpegEnabled;
      var message = string.Format("%%% Starting RTSP Server. IsMjpegEnabled: {0}, RtspPort: {1}", isMjpegEnabled, port);
      Console.WriteLine(message);
      _log.Info(message);
      _updateConfig.GetFirewall().OpenTcpPort(port, "BRIRAREL_PORT_RTSP");
      var onvifAuthorizator = new ServiceHosting.OnvifAuthorizator(_authorizator, ServerSettings.OnvifServerSettings);
      _rtspServer = new ServerServices.RtspServer(_rtspFrameSource, _archiveAccess, onvifAuthorizator, _channelsConfigReader, isMjpegEnabled, _serversConfigReader, ServerSettings.IsDortevikIntegrationEnabled, _serverId, port, 60000);
      _rtspServer.Start();
    }

    /// <summary>
    /// Starts only when enabled and not yet running, with the HTTP and SSL ports and RTSP settings
    /// of this server.
    /// </summary>
    private void StartOnvifServer()
    {
      if (!ServerSettings.OnvifServerSettings.IsEnabled)
        return;
      if (_onvifServer != null)
        return;
      _log.Info("%%% Starting ONVIF server");
      var parameters = new ServiceHosting.OnvifServerParameters(_serverPorts.GetPort(), _serverPorts.GetSslPort(), _serverId, ServerSettings.RtspServerSettings, ServerSettings.OnvifServerSettings.PlainPassword, _channelsConfigReader, _rtChannelsController);
      _onvifServer = ServiceHosting.OnvifServer.Start(parameters);
    }

    /// <summary>
    /// Opens TCP port 3050 under the firewall rule name it logs, only when some channel uses one of
    /// the analysts UsesDatabaseAnalytics lists.
    /// </summary>
    private void OpenFirebirdPortIfNeeded()
    {
      var firewall = _updateConfig.GetFirewall();
      if (!_channelsManager.GetChannels().Any(UsesDatabaseAnalytics))
        return;
      _log.Info(string.Format("start open FIREBIRD port = {0}", 3050));
      firewall.OpenTcpPort(3050, "FIREBIRD_PORT");
    }

    /// <summary>
    /// True for an enabled channel with analysts on that has at least one of the five fixed analyst
    /// ids attached.
    /// </summary>
    private bool UsesDatabaseAnalytics(SecChannel channel)
    {
      if (!channel.UseAnalysts || channel.IsDisabled)
        return false;
      var analyst1 = new Guid("F5F3730A-715B-402D-A660-EAAE2832A613");
      var analyst2 = new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240");
      var analyst3 = new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B");
      var analyst4 = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");
      var analyst5 = new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31");
      var has1 = channel.AttachedAnalysts.Contains(analyst1);
      var has2 = channel.AttachedAnalysts.Contains(analyst2);
      var has3 = channel.AttachedAnalysts.Contains(analyst3);
      var has4 = channel.AttachedAnalysts.Contains(analyst4);
      var has5 = channel.AttachedAnalysts.Contains(analyst5);
      return has1 | has2 | has3 | has4 | has5;
    }

    /// <summary>
    /// On later starts recording is already running, so only a first start starts it.
    /// </summary>
    void AppServices.WrappedCommandHandler.StartArchiveRecording()
    {
      Console.WriteLine("%%% End of archive initialization.");
      _log.Info("%%% End of archive initialization.");
      if (!_channelsManager.IsFirstStart())
        return;
      // A state other than Normal means the last run did not end cleanly, so data recovery runs
      // before recording starts.
      if (_archive.GetState() != ArchiveSystemState.Normal)
      {
        Console.WriteLine("%%% The incorrect completion of the application is detected.Start recovery.");
        _log.Info("When starting the application, it was found that last time the application was completed incorrectly.An attempt to restore damaged data will be made.");
        _archive.Recover();
        Console.WriteLine("%%% completed recovery after incorrect completion.");
        _log.Info("Restoring the damaged data after incorrect completion of the application is completed.");
      }

      _archive.StartRecording();
      Console.WriteLine("%%% launched an archive record.");
      _log.Info("%%% launched an archive record.");
    }

    public bool IsServer()
    {
      return true;
    }

    /// <summary>
    /// Disposes the frame provider, stops the timers, stops changed processors when channels
    /// changed, then clears the channel lists and tells plugin hosts which channel ids stopped.
    /// </summary>
    private void StopChangedChannels()
    {
      if (_frameProvider != null)
      {
        ((IDisposable)_frameProvider).Dispose();
        _frameProvider = null;
      }

      if (_initCounterResetTimer != null)
        _initCounterResetTimer.Stop();
      if (_archiveCountersTimer != null)
        _archiveCountersTimer.Stop();
      if (_statisticsTimer != null)
        _statisticsTimer.Stop();
      _reservationManager.ClearReservedChannels();
      var stoppedChannelIds = new List<Guid>();
      // Without a channel change no processor is stopped individually; the lists are still cleared
      // and changes applied below.
      if (_channelsChanged)
      {
        var changedPlugins = new List<Guid>();
        foreach (var pluginSetting in _commonConfigController.GetCommonConfig().PluginSettings)
        {
          var pluginId = pluginSetting.Key;
          var settings = pluginSetting.Value;
          // Only plugins whose type carries RestartChannelsOnSettingsChangeAttribute can force
          // channel restarts.
          if (AppServices.ServiceHostFactory.GetInstance().Plugins.ContainsKey(pluginId)
              && AppServices.ServiceHostFactory.GetInstance().Plugins[pluginId].PluginType.IsDefined(typeof(Abstractions.RestartChannelsOnSettingsChangeAttribute), true))
          {
            _previousCommonConfig.PluginSettings.TryGetValue(pluginId, out var previousSettings);
            // Settings that are null on both sides count as unchanged; otherwise AreBytesEquals
            // decides.
            if (!(settings == null && previousSettings == null || EqualityHelper.AreBytesEquals(settings, previousSettings)))
              changedPlugins.Add(pluginId);
          }
        }

        // The same comparison runs for main, reserved, replication and analytics channels, each
        // against its snapshot and its own processor kind.
        StopChangedChannelProcessors(stoppedChannelIds, _commonConfigController.GetCommonConfig().GetServerChannels(ServerId), _serverChannels,
          _channelsManager.GetChangedChannels(), ((AppServices.IChannelProcessors)_channelProcessorsHost).GetSyncRoot(),
          _rtChannelsController.GetAllRealTimeCameraChannels(), ChannelInServerType.Main, changedPlugins);
        StopChangedChannelProcessors(stoppedChannelIds, _commonConfigController.GetCommonConfig().GetServerReservedChannels(ServerId), _reservationManager.GetReservedChannels(),
          _reservationManager.GetChangedReservedChannels(), ((AppServices.IChannelProcessors)_channelProcessorsHost).GetSyncRoot(),
          _rtChannelsController.GetAllRealTimeCameraChannels(), ChannelInServerType.Reserved, changedPlugins);
        // Replication passes no real-time channels, so their real-time channels are not torn down
        // here.
        StopChangedChannelProcessors(stoppedChannelIds, _commonConfigController.GetCommonConfig().GetReplicationChannels(ServerId), _replicationChannels,
          _channelsManager.GetChangedReplicationChannels(), ((AppServices.IChannelProcessors)_channelProcessorsHost).GetSyncRoot(),
          null, ChannelInServerType.Replication, changedPlugins);
        StopChangedChannelProcessors(stoppedChannelIds, _commonConfigController.GetCommonConfig().GetServerVideoAnalyticsChannels(ServerId), _videoAnalyticsChannels,
          _channelsManager.GetChangedAnalyticsChannels(), ((AppServices.IChannelProcessors)_channelProcessorsHost).GetSyncRoot(),
          _rtChannelsController.GetAllRealTimeCameraChannels(), ChannelInServerType.VideoAnalytics, changedPlugins);
      }

      lock (_channelsManager.GetChannelsLock())
      {
        _channelsManager.GetChannels().Clear();
      }

      _channelsManager.GetRemoteChannels().Clear();
      // Plugin hosts get the list of every channel stopped in any of the four groups.
      foreach (var pluginHost in AppServices.PluginHostRegistry.GetHosts())
      {
        if (pluginHost.Value != null)
        {
          var changeListener = pluginHost.Value.GetChannelChangeListener();
          if (changeListener != null)
            changeListener.OnChannelsChanged(stoppedChannelIds);
        }
      }

      _channelsManager.ApplyChanges();
    }

    /// <summary>
    /// Picks the processor from the collection that matches the channel's role; null when that role
    /// has none for the id.
    /// </summary>
    private AppServices.ChannelProcessor GetChannelProcessor(Guid channelId, ChannelInServerType channelType)
    {
      var processors = (AppServices.IChannelProcessors)_channelProcessorsHost;
      if (channelType == ChannelInServerType.Main && processors.HasChannelProcessor(channelId))
        return processors.GetChannelProcessor(channelId);
      if (channelType == ChannelInServerType.Reserved && processors.HasReservedProcessor(channelId))
        return processors.GetReservedProcessor(channelId);
      if (channelType == ChannelInServerType.Replication && processors.HasReplicationProcessor(channelId))
        return processors.GetReplicationProcessor(channelId);
      if (channelType == ChannelInServerType.VideoAnalytics && processors.HasAnalyticsProcessor(channelId))
        return processors.GetAnalyticsProcessor(channelId);
      return null;
    }

    private void RemoveChannelProcessor(Guid channelId, ChannelInServerType channelType)
    {
      var processors = (AppServices.IChannelProcessors)_channelProcessorsHost;
      if (channelType == ChannelInServerType.Main && processors.HasChannelProcessor(channelId))
        _channelProcessorsHost.RemoveChannelProcessor(channelId);
      if (channelType == ChannelInServerType.Reserved && processors.HasReservedProcessor(channelId))
        _channelProcessorsHost.RemoveReservedProcessor(channelId);
      if (channelType == ChannelInServerType.Replication && processors.HasReplicationProcessor(channelId))
        _channelProcessorsHost.RemoveReplicationProcessor(channelId);
      if (channelType == ChannelInServerType.VideoAnalytics && processors.HasAnalyticsProcessor(channelId))
        _channelProcessorsHost.RemoveAnalyticsProcessor(channelId);
    }

    /// <summary>
    /// Stops processors of channels that changed or disappeared and lists new or changed channels
    /// in changedChannels; stops are started first and awaited afterwards, so channels stop in
    /// parallel.
    /// </summary>
    private void StopChangedChannelProcessors(List<Guid> stoppedChannelIds, List<SecChannel> newChannels, List<SecChannel> oldChannels,
      List<SecChannel> changedChannels, object syncRoot, IEnumerable<RealTimeCameraChannel> rtChannels,
      ChannelInServerType channelType, List<Guid> changedPlugins)
    {
      var found = false;
      var stoppingIds = new List<Guid>();
      // Marks the old channels that have a match in the new list; the unmarked ones are treated as
      // removed below.
      var matched = new bool[oldChannels.Count];
      foreach (var newChannel in newChannels)
      {
        var index = 0;
        foreach (var oldChannel in oldChannels)
        {
          if (newChannel.Id == oldChannel.Id)
          {
            found = true;
            matched[index] = true;
            // Both configs must hold a binding for every matched channel, since the indexers are
            // used directly.
            var newAnalyticsServerId = _commonConfigController.GetCommonConfig().ChannelsBindings[newChannel.Id].VideoAnalyticsServerId;
            var oldAnalyticsServerId = _previousCommonConfig.ChannelsBindings[newChannel.Id].VideoAnalyticsServerId;
            // Moving a channel to another analytics server counts as a change even when its own
            // settings are equal.
            var channelChanged = !EqualityHelper.AreObjectsTheSame(newChannel, oldChannel) || newAnalyticsServerId != oldAnalyticsServerId;
            var pluginChanged = false;
            // A channel also changes when one of its attached analysts is among the plugins whose
            // settings changed.
            foreach (var pluginId in changedPlugins)
            {
              if (newChannel.AttachedAnalysts.Contains(pluginId))
              {
                pluginChanged = true;
                break;
              }
            }

            if (channelChanged | pluginChanged)
            {
              lock (syncRoot)
              {
                var channelId = newChannel.Id;
                changedChannels.Add(newChannel);
                if (!stoppedChannelIds.Contains(newChannel.Id))
                  stoppedChannelIds.Add(newChannel.Id);
                var processor = GetChannelProcessor(channelId, channelType);
                // Disabled channels had no running processor, so they are only recorded, not
                // stopped.
                if (!oldChannel.IsDisabled && processor != null)
                {
                  processor.BeginStop();
                  stoppingIds.Add(channelId);
                }
              }

              // The real-time channel is torn down in order: events, frames, dispose, then removal
              // from the controller.
              if (rtChannels != null && !oldChannel.IsDisabled && _rtChannelsController.IsRealTimeCameraChannelExist(oldChannel.Id))
              {
                var rtChannel = _rtChannelsController.GetRealTimeCameraChannel(oldChannel.Id);
                rtChannel.StopEventsProcessing();
                rtChannel.FullStopReceivingFrames();
                rtChannel.Dispose();
                _rtChannelsController.RemoveRtChannel(newChannel.Id);
              }
            }
          }

          index++;
        }

        // A channel with no old counterpart is new and is listed as changed so it gets started.
        if (!found)
          changedChannels.Add(newChannel);
        found = false;
      }

      foreach (var channelId in stoppingIds)
      {
        var processor = GetChannelProcessor(channelId, channelType);
        // Each stopping processor gets up to 60000 ms; one that does not stop by then is aborted,
        // and its processor is removed either way.
        if (processor != null && !processor.WaitStopped(60000))
          processor.Abort();
        RemoveChannelProcessor(channelId, channelType);
      }

      // The list is reused for the removed channels, whose processors are stopped and awaited the
      // same way.
      stoppingIds.Clear();
      for (var i = 0; i < oldChannels.Count; i++)
      {
        if (!matched[i])
        {
          var oldChannel = oldChannels[i];
          lock (syncRoot)
          {
            var channelId = oldChannel.Id;
            if (!stoppedChannelIds.Contains(channelId))
              stoppedChannelIds.Add(channelId);
            var processor = GetChannelProcessor(channelId, channelType);
            if (!oldChannel.IsDisabled && processor != null)
            {
              processor.BeginStop();
              stoppingIds.Add(channelId);
            }
          }

          if (rtChannels != null && !oldChannel.IsDisabled && _rtChannelsController.IsRealTimeCameraChannelExist(oldChannel.Id))
          {
            var rtChannel = _rtChannelsController.GetRealTimeCameraChannel(oldChannel.Id);
            rtChannel.StopEventsProcessing();
            rtChannel.FullStopReceivingFrames();
            rtChannel.Dispose();
            _rtChannelsController.RemoveRtChannel(oldChannel.Id);
          }
        }
      }

      foreach (var channelId in stoppingIds)
      {
        var processor = GetChannelProcessor(channelId, channelType);
        if (processor != null && !processor.WaitStopped(60000))
          processor.Abort();
        RemoveChannelProcessor(channelId, channelType);
      }
    }

    /// <summary>
    /// All reads and writes go through _settingsLock.
    /// </summary>
    public ServerSettings ServerSettings
    {
      get
      {
        lock (_settingsLock)
        {
          return _serverSettings;
        }
      }
      set
      {
        lock (_settingsLock)
        {
          _serverSettings = value;
        }
      }
    }

    /// <summary>
    /// Saves the new settings under the config update lock and asks for a restart with code 12,
    /// since the settings are only applied when the server starts again.
    /// </summary>
    public void ApplyServerSettings(ServerSettings settings)
    {
      // Waits up to about 10 seconds for the config update lock; if another update holds it the
      // settings are dropped and only logged.
      if (!TryLockConfigUpdate())
      {
        GetApplyConfigsLogger().Info("******** Error in installing a server configuration: Failed to block.**************");
        return;
      }

      try
      {
        lock (_settingsLock)
        {
          _serverSettings = settings;
          GetApplyConfigsLogger().Info("Applying server settings: start setting a new configuration.");
          // Each saved settings version gets a new id.
          _serverSettings.VersionId = Guid.NewGuid();
          _serverSettingsStorage.Save(_serverSettings);
          // The start counters are reset so the new settings are not blocked by earlier failed
          // starts; the nested lock is re-entrant.
          ResetStartCounters();
          GetApplyConfigsLogger().Info("Applying server settings: Installing a new configuration is complete.");
        }

        GetApplyConfigsLogger().Info("Apply server settings: Free resources and cut the application.");
        // Termination runs on another task so this method reaches its finally and releases the
        // update lock without waiting for it.
        Task.Run(() => _commandRequest.Terminate(12, "applying servers settings"));
      }
      finally
      {
        UnlockConfigUpdate();
      }
    }

    AppServices.DatabaseInfo AppServices.IServerCore.GetArchive()
    {
      return _archive;
    }

    RealTimeCameraChannel AppServices.IServerCore.GetRealTimeChannel(Guid channelId)
    {
      return _rtChannelsController.GetRealTimeCameraChannel(channelId);
    }

    /// <summary>
    /// Scans only the first channelsCount minus disabled and reserved-disabled entries; with 10, 2
    /// and 1 that is 7, and the last matching entry wins.
    /// </summary>
    RealTimeCameraChannel AppServices.IServerCore.GetRealTimeChannel(Guid channelId, int channelsCount)
    {
      lock (_channelLookupLock)
      {
        RealTimeCameraChannel result = null;
        var channels = _rtChannelsController.GetAllRealTimeCameraChannels().ToArray();
        for (var i = 0; i < channelsCount - _channelsManager.GetDisabledChannels().Count - _reservationManager.DisabledChannelsCount; i++)
        {
          if (channels[i].ChannelId == channelId)
            result = channels[i];
        }

        return result;
      }
    }

    public void GetDefaultCredentials(out string login, out string password)
    {
      login = "root";
      password = "";
    }

    public string GetDefaultLogin()
    {
      return string.Empty;
    }

    public string GetDefaultPassword()
    {
      return string.Empty;
    }

    public IncorrectConfigProblem IncorrectConfigProblem => _incorrectConfigProblem;

    /// <summary>
    /// Adds the SubSystemStates file logger on first use.
    /// </summary>
    private Abstractions.ComponentLogger SubSystemStatesLogger
    {
      get
      {
        if (_subSystemStatesLogger == null)
        {
          AppServices.Logger.AddFileLogger("SubSystemStates", "%date   %m%n");
          _subSystemStatesLogger = AppServices.Logger.GetLogger("SubSystemStates");
        }

        return _subSystemStatesLogger;
      }
    }

    /// <summary>
    /// Each read consumes the overload counters: it reports overloads since the previous read and
    /// then resets them, so two readers split the counts.
    /// </summary>
    public SubSystemStates CurrentSubSystemStates
    {
      get
      {
        var states = new SubSystemStates();
        var message = "";
        try
        {
          // The analyser counter is compared with 30 percent of the enabled channels; with 10
          // channels of which 2 are disabled the limit is 2.4, so 3 overloads report an overload.
          if (DataQueueBase<FrameRef>.AnalyserOverloadCounter > 0.3 * (_channelsManager.GetChannels().Count - _channelsManager.GetDisabledChannels().Count))
            states.AnalyseSystemOverload = true;
          message += string.Format("ChAnOvldCnt = {0,3} from ChCnt = {1,3}  |  ", DataQueueBase<FrameRef>.AnalyserOverloadCounter,
            _channelsManager.GetChannels().Count - _channelsManager.GetDisabledChannels().Count);
        }
        catch (Exception ex)
        {
          // Channel counts are read without the channels lock; an exception is logged and the
          // analyser state stays false.
          AppServices.Logger.LogException(ex, "Error while get channels.Count non thread safe!");
        }

        DataQueueBase<FrameRef>.ClearAnalyserOverloadCounter();
        if (AppServices.ChannelProcessor.ArchiveOverloadDetected)
        {
          // The flag is cleared on each read, so five reads in a row must each find it set again
          // before ArchiveOverload is reported.
          AppServices.ChannelProcessor.ArchiveOverloadDetected = false;
          _archiveOverloadCount++;
          if (_archiveOverloadCount >= 5)
            states.ArchiveOverload = true;
        }
        else
        {
          _archiveOverloadCount = 0;
        }

        message += string.Format("ArcOvldCnt = {0,2}  | ", _archiveOverloadCount);
        var clientServerOverloadCount = DataQueueBase<object>.ClientServerOverloadCounter + DataQueueBase<FrameRef>.ClientServerOverloadCounter;
        var activeProcessors = StreamedRequestProcessor<ServerRequest, object>.ActiveSRProcessors + StreamedRequestProcessor<ServerRequest, FrameRef>.ActiveSRProcessors;
        // Client-server overload is reported when the overload count exceeds 30 percent of the
        // active streamed request processors; with 10 active processors that needs 4 or more.
        if (clientServerOverloadCount > 0.3 * activeProcessors)
          states.ClientServerOverload = true;
        message += string.Format("csOvldCnt = {0,3} srpCnt = {1,3}  | ", clientServerOverloadCount, activeProcessors);
        DataQueueBase<object>.ClientServerOverloadCounter = 0;
        DataQueueBase<FrameRef>.ClientServerOverloadCounter = 0;
        StreamedRequestProcessor<ServerRequest, object>.SRProcessorsCounter = 0;
        StreamedRequestProcessor<ServerRequest, FrameRef>.SRProcessorsCounter = 0;
        if (AppServices.Logger.IsDebugEnabled() || _overloadCountersEnabled)
          SubSystemStatesLogger.Info(message);
        return states;
      }
    }

    public ServerProblems CurrentServerProblems => _serverProblems;

    public DateTime LastInitTime => _lastInitTime;

    /// <summary>
    /// Logs the applied config with this server's details, the role servers of each enabled channel
    /// and the users; any failure, for example this server missing from the config, is logged
    /// instead.
    /// </summary>
    private void LogSingleServerConfig(CommonConfig config)
    {
      try
      {
        var server = config.GetServer(_serverId);
        var message = "apply singleServerConfig on current server: "
                      + string.Format("\n\trevId: {0}, id: {1}, name: {2}", config.RevId, config.Id, config.Name)
                      + string.Format("\nSERVER: \n\tid: {0}, port: {1}, serverUrl: {2}, name: {3} ", _serverId, server.Port, server.GetServerUrl(), server.Name)
                      + string.Format("isReplicationServer: {0}, useFastReserving: {1}", server.IsReplicationServer, server.UseFastReservation);
        message += "\nCHANNEL_BINDINGS:";
        foreach (var binding in config.ChannelsBindings)
        {
          var channel = config.ChannelsConfig.GetChannel(binding.Key);
          if (!channel.IsDisabled)
          {
            var mainServer = config.GetServer(binding.Value.ServerId);
            // A role line is written only when that server exists in the config, so unset roles
            // leave no line.
            if (mainServer != null)
              message = message + string.Format("\n\tchannelId: {0}({1}), ", binding.Key, channel.Name) + string.Format("serverId: {0}({1})", binding.Value.ServerId, mainServer.Name);
            var reservedServer = config.GetServer(binding.Value.ReservedServerId);
            if (reservedServer != null)
              message = message + string.Format("\n\tchannelId: {0}({1}), ", binding.Key, channel.Name) + string.Format("ReservedServerId: {0}({1})", binding.Value.ReservedServerId, reservedServer.Name);
            var replicationServer = config.GetServer(binding.Value.ReplicationServerId);
            if (replicationServer != null)
              message = message + string.Format("\n\tchannelId: {0}({1}), ", binding.Key, channel.Name) + string.Format("ReplicationServerId: {0}({1})", binding.Value.ReplicationServerId, replicationServer.Name);
            var analyticsServer = config.GetServer(binding.Value.VideoAnalyticsServerId);
            if (analyticsServer != null)
              message = message + string.Format("\n\tchannelId: {0}({1}), ", binding.Key, channel.Name) + string.Format("VideoAnalyticsServerId: {0}({1})", binding.Value.VideoAnalyticsServerId, analyticsServer.Name);
          }
        }

        message += "\nUSERS:";
        foreach (var user in config.Users)
        {
          var canConfigure = user.Group.CanConfigure;
          message += string.Format("\n\tname: {0}, canConfigure: {1}", user.Name, canConfigure);
        }

        _serverConfigurationLog.Info(message);
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "Error trying to log out one-trigge configuration.");
      }
    }

    /// <summary>
    /// Up to 100 tries 100 ms apart, about 10 seconds; the lock is not re-entrant, so a thread that
    /// already holds it also waits and then fails.
    /// </summary>
    public bool TryLockConfigUpdate()
    {
      for (var attempt = 0; attempt < 100; attempt++)
      {
        var locked = false;
        lock (_configUpdateLock)
        {
          if (!_configUpdateLocked)
          {
            _configUpdateOwnerThreadId = Thread.CurrentThread.ManagedThreadId;
            _configUpdateLocked = true;
            locked = true;
          }
        }

        if (locked)
          return true;
        Thread.Sleep(100);
      }

      _log.Warn("Failed to block TRYLOCKUPDATECONFIG.DskfjsalfhamedHcuc.");
      return false;
    }

    /// <summary>
    /// Only the owner thread releases the lock; a call from another thread only writes a warning
    /// and leaves it taken.
    /// </summary>
    public void UnlockConfigUpdate()
    {
      lock (_configUpdateLock)
      {
        if (Thread.CurrentThread.ManagedThreadId == _configUpdateOwnerThreadId)
        {
          _configUpdateLocked = false;
          _configUpdateOwnerThreadId = -1;
          return;
        }

        _log.Warn("An attempt to call unlockupdateconfig from another stream.");
      }
    }

    /// <summary>
    /// BeginAccess here must be matched by ResetState, which ends the access.
    /// </summary>
    ServerStateSaveable AppServices.IServerCore.GetSaveableState(ServerStateAccess access)
    {
      _serviceBase.BeginAccess(access);
      return _serviceBase.GetSavedState();
    }

    void AppServices.IServerCore.ResetState()
    {
      _serviceBase.EndAccess();
    }

    /// <summary>
    /// Thread entry for the SMART monitor; an exception ends the thread after logging.
    /// </summary>
    private void RunSmartMonitor(ThreadArgs args)
    {
      try
      {
        MonitorDriveSmart();
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "");
      }
    }

    /// <summary>
    /// Stops the timer that called it after the first reset.
    /// </summary>
    private void OnInitCounterResetTimer(object sender, EventArgs args)
    {
      ResetStartCounters();
      (sender as AppServices.IPeriodicTimer)?.Stop();
    }

    /// <summary>
    /// Throws without administrator rights before marking the process as a server; the heartbeat
    /// handler relies on _commandRequest, which Start2 sets.
    /// </summary>
    public ServerApplication()
    {
      EnsureAdminPrivileges();
      AppServices.AppInfo.IsServer = true;
      _debugServerParams = DebugParams.Instance.DebugServerParams;
      _heartbeatMonitor.Elapsed += () => _commandRequest.Terminate(12, "BC71D51C-1883-4B4A-B2B6-29D323D8B94A");
    }

    public AppServices.ServerInfo2 ServerPorts => 
      _serverPorts;

    /// <summary>
    /// Wires the collaborators and event subscriptions; it must run before Start2, whose start path
    /// uses nearly all of them.
    /// </summary>
    public void ConfigureServices(AppServices.ServiceProvider services)
    {
      ServerServices.PlatformServices.Initialize(services.GetService<AppServices.IPlatformInfo>());
      // Without parsable command-line arguments a default instance is used, and its ports are -1
      // unless set.
      _commandLineArgs = CommandLineArgs.Create() ?? new CommandLineArgs();
      _updateConfig = services.GetService<AppServices.UpdateConfig>();
      var processProvider = _updateConfig.GetProcessProvider();
      _instanceGuard = new InstanceGuard(processProvider, _commandLineArgs.ServerInstance,
        GetApplyConfigsLogger());
      // The instance guard runs before any other service is taken from the provider.
      _instanceGuard.Run();
      _archiveAccess = services.GetService<AppServices.IArchiveAccess>();
      _clientNotifier = services.GetService<AppServices.IClientNotifier>();
      _replicationService = services.GetService<AppServices.IReplicationService>();
      _eventArchive = services.GetService<AppServices.IEventArchive>();
      _frameProviderService = services.GetService<AppServices.IFrameProviderService>();
      _thinningRulesProvider = services.GetService<AppServices.IThinningRulesProvider>();
      _rtspFrameSource = services.GetService<AppServices.IRtspFrameSource>();
      _serverConfigProvider = services.GetService<ServerServices.ServerConfigProvider>();
      _singleServerConfigReader = services.GetService<ISingleServerConfigReader>();
      _serverSettingsStorage = services.GetService<ServerServices.IServerSettingsStorage>();
      // The controller and the reservation manager are cast to their concrete types; another
      // implementation would throw here.
      _commonConfigController = (CommonConfigController)services.GetService<ICommonConfigController>();
      _authorizator = services.GetService<IAuthorizator>();
      _channelsConfigReader = services.GetService<IChannelsConfigReader>();
      _serverFlagHolder = services.GetService<ServerFlagHolder>();
      _databasePasswordProvider = services.GetService<AppServices.IDatabasePasswordProvider>();
      _cameraStreamSettingsProvider = new CameraStreamSettingsProvider(_channelsConfigReader);
      _deviceRegistry = services.GetService<AppServices.IDeviceRegistry>();
      _channelProcessorsHost = services.GetService<AppServices.ChannelProcessorsHost>();
      _serviceBase = services.GetService<AppServices.ManagedServiceBase>();
      _reservationManager = (ChannelReservationManager) services.GetService<IServerReserving>();
      _externalServices = services.GetService<AppServices.ExternalServices>();
      _rtChannelsController = services.GetService<IRtChannelsController>();
      // Real-time channel start and stop events keep the push agent, multicast streams and
      // reservations in step with each channel.
      _rtChannelsController.RtChannelStoped += OnRtChannelStopped;
      _rtChannelsController.RtChannelStarted += OnRtChannelStarted;
      StartRemoteAnalytics(services);
      services.GetService<global::ServerCore.BackgroundServiceBase>();   // 055's archive queue worker: follows the config's archive service from here on
      
      _cameraFrameAttacher = new CameraFrameAttacher(_rtChannelsController, _channelsConfigReader);
      JoinPluginEvents(services);
      _watchdog = services.GetService<aXDAXIdGllOaXcuGlAAu.IWatchdogDevice>();
      _sslCertificateManager = services.GetService<AppServices.ISslCertificateManager>();
      _portsPublisher = services.GetService<AppServices.IPortsPublisher>();
      
      _sslCertificateManager.SetCertificateResetHandler(OnSslCertificateReset);
      _actionConfigGenerator = new ActionConfigGenerator(_singleServerConfigReader);

      _diagnosticsHost = (AppServices.IDiagnosticsHost) services.GetService<AppServices.IDiagnosticsService>();

      _licenseParametersReader = services.GetService<ILicenseParametersReader>();
      _channelsManager = services.GetService<AppServices.IChannelsManager>();

      // License changes are pushed to the config service, and restart requests go through the
      // config update lock in OnRestartChannelsRequested.
      _channelsManager.SetLicenseChangedHandler(OnLicenseChanged);
      _channelsManager.SetRestartChannelsHandler(OnRestartChannelsRequested);
      var itemActionFactory = services.GetService<Abstractions.IItemActionFactory>();
      var actionsParamsFactory = services.GetService<AppServices.UpdateContext>();
      var configActionFactory = services.GetService<AppServices.IConfigActionFactory>();
      var actionFactories = services.GetService<IServerReserving>();
      var itemDiagnosticCompositesFactory = services.GetService<Abstractions.IDiagnosticCompositesFactory>();
      _ediChannelDataController = services.GetService<AppServices.IEdiChannelDataController>();
      AppServices.ChannelResolvers.ServerForChannelResolver = services.GetService<IServerForChannelResolver>();
      AppServices.ChannelResolvers.ArchiveLocator = services.GetService<AppServices.IArchiveLocator>();

      _botService = services.GetService<AppServices.IBotService>();
      _externalDataSync = services.GetService<AppServices.IExternalDataSync>();
      _peerToPeerService = services.GetService<AppServices.IPeerToPeerService>();
      _networkServer = services.GetService<AppServices.INetworkServer>();
      _webServer = services.GetService<AppServices.IWebServer>();
      _lateStartService = services.GetService<AppServices.ILateStartService>();

      var systemInfoProvider = services.GetService<ISystemInfoProvider>();
      new AppServices.ActionFactoriesRegistrar(AppServices.ServiceHostFactory.GetInstance()).Register(itemActionFactory, configActionFactory, _commonConfigController,
        itemDiagnosticCompositesFactory, systemInfoProvider);
      ActionHostFactory.Initialize(_commonConfigController);
      var networkDriveActionHost = new ServerServices.UpdateServices(_singleServerConfigReader,
        (ServerServices.IEnableable)_serverFlagHolder, actionsParamsFactory, _updateConfig, actionFactories, _externalServices, _licenseParametersReader);

      // The server info getter wraps the update services built just above; StartServer and
      // OnConfigChanged hand it on as the server info source.
      _serverInfoGetter = new ServerServices.ServerInfoGetter(networkDriveActionHost);

      // Ordinary and critical config changes and the changing event are handled by the three
      // handlers above; Started starts the watchdog and external data sync.
      _commonConfigController.ConfigOnServerChanged += OnConfigChanged;
      _commonConfigController.ConfigOnServerChangedCritical += OnConfigChangedCritical;
      _commonConfigController.CommonConfigChanging += OnCommonConfigChanging;
      Started += OnStartedStartWatchdog;
      Started += OnStartedStartExternalDataSync;

      _processorsRegistry = services.GetService<Abstractions.IProcessorsRegistry>();
      _earlyStartService = services.GetService<AppServices.IEarlyStartService>();
      _serversConfigReader = services.GetService<IServersConfigReader>();
      _clusterMonitor = services.GetService<ServerServices.IClusterMonitor>();
    }

    /// <summary>
    /// Maps the host's handle call to ConfigureServices.
    /// </summary>
    void AppServices.CommandHandler.Handle(AppServices.ServiceProvider serviceProvider) => ConfigureServices(serviceProvider);

    /// <summary>
    /// Maps the host's dispatch call to Start2.
    /// </summary>
    void AppServices.CommandHandler.Dispatch(AppServices.CommandRequest request) => Start2(request);

    /// <summary>
    /// Stops the server's own loops, timers, frame provider, statistics, UPnP publishing, the
    /// channels with their event processors, the archive's worker (which marks the archive cleanly stopped) and the network server (its ports
    /// are free again). Called by the host on stop and
    /// before a restart (critical config change, critical error).
    /// </summary>
    public void Release()
    {
      _stopAppThread = true;
      _stopSmartMonitor = true;
      _stopArchiveMonitoring = true;
      _initCounterResetTimer?.Stop();
      _archiveCountersTimer?.Stop();
      _statisticsTimer?.Stop();
      (_frameProvider as IDisposable)?.Dispose();
      _frameProvider = null;
      _streamStatisticsUpdater?.Terminate();
      _upnpPublisher?.Dispose();
      _upnpPublisher = null;
      _channelProcessorsHost?.SetEnabled(false);
      _channelsManager?.StopAllChannels();
      _archive?.Manager.StopWorker(30000);
      _networkServer?.Stop();
    }

    /// <summary>
    /// Keeps the command request for every later Terminate call, registers stop handlers and the
    /// critical error hook, and runs the slow start on a long-running task so the call returns at
    /// once.
    /// </summary>
    public void Start2(AppServices.CommandRequest request)
    {
      _commandRequest = request;
      _commandRequest.AddStopHandler(OnStopStopExternalDataSync);
      _commandRequest.AddStopHandler(OnStopStopWatchdog);
      AppServices.ConfigLockHelper.Register(this);
      AppServices.Logger.OnCriticalError = OnCriticalError;
      (_diagnosticsHost as AppServices.DiagnosticsHost)?.Start();

      var thFunc = new Task(() =>
      {
        try
        {
          StartServer();

          var archiveInfoRequestCreator = (IArchiveInfoRequestCreator)new ServerAppArchiveInfoRequestCreator(_singleServerConfigReader);
          // Replication starts only after the server start, and not in LicenseError.
          if (_serviceBase.GetServerState() != ServerStates.LicenseError)
            _replicationService.Start(ServerId, () => _commonConfigController.GetCommonConfig(), archiveInfoRequestCreator);
        }
        catch (Exception ex)
        {
          AppServices.Logger.LogException(ex, "Critical error! Can't start Brirarel");
          _commandRequest.Terminate(1, "Critical error!Can't start Brirarel");
        }
      }, TaskCreationOptions.LongRunning);
      thFunc.Start();
    }

    /// <summary>
    /// The returned map contains only replication info for servers whose channels replicate to this
    /// one; without a common config yet that map is empty.
    /// </summary>
    public ReplicationInfo BuildReplicationInfo()
    {
      lock (_replicationConfigLock)
      {
        var r = new ReplicationInfo {ServerId = ServerId};

        if (_replicationConfig != null)
          r.IsEnableManualReplication = _replicationConfig.IsEnableManualReplication;

        var commonConfig = _commonConfigController.ConfigExists ? _commonConfigController.GetCommonConfig() : null;
        if (commonConfig != null)
        {
          r.ServerName = commonConfig.GetServerName(ServerId);
          r.ReplicationSheduler = commonConfig.GetReplicationSheduler(ServerId);
        }

        // The archive is read once into a local so a concurrent change of the field affects only
        // the save speed source, not the checks above it.
        var archiveService = _archive;
        if (archiveService != null)
        {
          if (_archive.TryGetArchiveServerInfo(false, ArchiveChannelType.Camera, out var archiveServerInfo))
          {
            if (archiveServerInfo != null)
            {
              if (archiveServerInfo.MinArchiveTime != null)
                r.FirstReplicationFrameTime = (DateTime) archiveServerInfo.MinArchiveTime;
              if (archiveServerInfo.MaxArchiveTime != null)
                r.LastReplicationFrameTime = (DateTime) archiveServerInfo.MaxArchiveTime;
            }
          }

          // Save speed in bytes per second converted to MB per second.
          r.SaveSpeedMBytesPerSecond = archiveService.GetSaveSpeed() / (1024.0 * 1024.0);
        }

        lock (_replicationInfoLock)
        {
          var oldReplicationInfoData = _replicationService.GetReplicationServerInfos();
          // The set holds the main server ids of channels that replicate to this server; with
          // channels A and B on server S1 replicating here, it holds S1 once.
          var hs = new HashSet<Guid>(commonConfig?.ChannelsBindings.Values
            .Where(x => x.ReplicationServerId == r.ServerId)
            .Select(x => x.ServerId).Distinct() ?? Enumerable.Empty<Guid>());

          r.ReplicationServerInfoMap = new Dictionary<Guid, ArchiveServerInfo>();
          foreach (var kp in oldReplicationInfoData)
          {
            if (hs.Contains(kp.Key))
              r.ReplicationServerInfoMap.Add(kp.Key, kp.Value);
          }
        }

        return r;
      }
    }

    /// <summary>
    /// Runs only on a first start, when the archive has just been opened.
    /// </summary>
    public void RestoreArchiveConfigIfNeeded()
    {
      if (!_channelsManager.IsFirstStart())
        return;
      LoadReplicationConfig();
    }

    /// <summary>
    /// The stored replication config is used only when its archive id matches the open archive, so
    /// a config from a replaced archive is ignored; read errors are logged.
    /// </summary>
    private void LoadReplicationConfig()
    {
      lock (_replicationConfigLock)
      {
        try
        {
          var obj = ArchiveReplicationConfig.Deserialize(AppServices.ServerPaths.GetReplicationConfigPath());
          if (obj != null)
          {
            if (obj.ArchiveId == _archive.Config.ArchiveId)
              _replicationConfig = obj;
          }
        }
        catch (Exception ex)
        {
          AppServices.Logger.LogException(ex, "An error occurred while reading the replication archive config");
        }
      }
    }

    bool AppServices.WrappedCommandHandler.IsChannelOwned(Guid channelId) => IsChannelOwnedHere(channelId);

    /// <summary>
    /// True when the config binds the channel to this server as main server, or when this server is
    /// currently reserving it; a common config must exist.
    /// </summary>
    public bool IsChannelOwnedHere(Guid channelId)
    {
      var realServerChannelSettings = _commonConfigController.GetCommonConfig().ChannelsBindings.ContainsKey(channelId)
                                      && _commonConfigController.GetCommonConfig().ChannelsBindings[channelId].ServerId == ServerId;
      var flag2 = _reservationManager.IsReserving(channelId);
      return realServerChannelSettings | flag2;
    }


    /// <summary>
    /// Default settings carry the certificate the certificate manager holds at that moment.
    /// </summary>
    private ServerSettings CreateDefaultServerSettings()
    {
      var sslCert = _sslCertificateManager.GetCertificate();
      return _serverSettingsStorage.CreateDefaultSettings(sslCert);
    }

    /// <summary>
    /// Built on first use from the gateway settings current then; later settings changes do not
    /// rebuild it.
    /// </summary>
    public AppServices.NetworkInfo GetGatewayServer()
    {
      lock (_gatewayLock)
      {
        return _gatewayServer ?? (_gatewayServer = new AppServices.GatewayServer(_serverSettings.GatewaySettings,
          _updateConfig.GetProcessProvider(), _updateConfig.GetSystemPaths()));
      }
    }

    /// <summary>
    /// System events go to the system events channel; other events go to their channel's event
    /// receiver and are dropped when the channel is unknown or its receiver is another type.
    /// </summary>
    public void GenerateEvent(CoreEvent coreEvent)
    {
      if (coreEvent.IsSystemEvent)
      {
        _systemEventsChannel.DistributeSystemEvent(coreEvent);
        return;
      }

      var realTimeCameraChannel = _rtChannelsController.GetRealTimeCameraChannel(coreEvent.ChannelId);
      if (realTimeCameraChannel == null)
        return;
      if (realTimeCameraChannel.EventReceiver is ServerEventReceiver serverEventReceiver)
        serverEventReceiver.GenerateEvent(coreEvent);
    }

    /// <summary>
    /// Each call starts a new SMART monitor thread; a failure to start it is logged.
    /// </summary>
    public void StartSmartMonitor()
    {
      try
      {
        ThreadWrapper.Run(RunSmartMonitor, "SMART Monitor Service Thread");
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "");
      }
    }

    /// <summary>
    /// The publisher starts on a long-running task, so the caller does not wait for UPnP; failures
    /// are logged.
    /// </summary>
    public void StartUpnpServer(int port, string status)
    {
      TaskLauncher.RunLongRunningTaskAsync(() =>
      {
        try
        {
          _upnpPublisher = UpnpDevicePublisher.Start(port, status);
          Console.WriteLine("%%% launched a UPNP server.");
          _log.Info("%%% launched a UPNP server.");
        }
        catch (Exception ex)
        {
          AppServices.Logger.LogException(ex, "Error startup UPNP server");
        }
      }, "Exception during task execution");
    }

    private void OnLicenseChanged()
    {
      _serverConfigService.UpdateLicense(LicenseParameters);
    }

    /// <summary>
    /// Restarts channels through the normal config path under the config update lock: the current
    /// config is passed as both old and new, which rebuilds the snapshots, then OnConfigChanged
    /// runs.
    /// </summary>
    private void OnRestartChannelsRequested()
    {
      if (!TryLockConfigUpdate())
      {
        AppServices.Logger.LogError("Failed to restart the cameras.There is a process of applying configuration 75F901C6-82B3-4AF4-AB69-13BCDCEE924B");
        return;
      }

      try
      {
        CommonConfig oldCommProperties = null;
        if (_commonConfigController.ConfigExists)
          oldCommProperties = _commonConfigController.GetCommonConfig();
        var args = new CommonConfigChangingEventArgs(oldCommProperties, oldCommProperties);
        OnCommonConfigChanging(args);
        OnConfigChanged();
      }
      catch (Exception ex)
      {
        AppServices.Logger.LogException(ex, "An error occurred while trying to restart cameras.75F901C6-82B3-4AF4-AB69-13BCDCEE924A.");
      }
      finally
      {
        UnlockConfigUpdate();
      }
    }

    /// <summary>
    /// Created on first use, so ConfigureServices can use it before the other loggers exist.
    /// </summary>
    private Abstractions.ComponentLogger GetApplyConfigsLogger()
    {
      return _applyConfigsLogger ?? (_applyConfigsLogger = AppServices.Logger.GetLogger("ApplyConfigs"));
    }
  }
}
