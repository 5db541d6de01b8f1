/*
 * Hosts the gateway. Handle takes its collaborators from the service provider and must run before
 * Dispatch. Dispatch reads the command-line settings, loads the backup configuration, starts the
 * networking server and the info channel, takes a per-port instance mutex and then starts the
 * camera streams source. ApplyConfiguration later reloads the configuration under a lock and stops
 * only those real-time channels whose settings changed or disappeared, disconnecting the clients
 * bound to them. WaitForCpuUsageBelowLimit lets callers throttle work against a CPU ceiling, and
 * Release stops the server and frees the instance locks.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.ConfigProviding.Requests.Server.ArchiveInfo;
using Gardalor.Network;
using Gardalor.Util;
using Frames2;
using Imaging;
using ServerCore;
using ServerConnection;
using AppServices;

namespace CameraStreamsStatistics
{
    public class GatewayService : CommandHandler
    {
        /// <summary>
        /// Serializes ApplyConfiguration runs so that the channel comparison and the swap of
        /// CurrentConfig are never interleaved.
        /// </summary>
        private readonly object _settingsUpdateLockObject = new object();
        /// <summary>
        /// Seeded from the tick count and shared by every thread that calls
        /// WaitForCpuUsageBelowLimit, so each draw is taken under a lock on it.
        /// </summary>
        private readonly Random _random = new Random(Environment.TickCount);
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Set by Handle and read through TryGetInstance, so it stays null until Handle has run.
        /// </summary>
        private static GatewayService _instance;

        private Guid _serverId;
        private NetworkingServer _networkingServer;
        private LogChannel _logger;
        private Mutex _assemblyMutex;
        private NamedFileLock _instanceLock;
        /// <summary>
        /// Percentage taken from Settings; 0, which is also the result when no limit is given, and
        /// 100 both turn throttling off.
        /// </summary>
        private int _cpuUsageLimit;
        private ServerSettings _networkingSettings;
        private CommonConfig _commonConfiguration;
        private ConfigUpdateController _commonConfigUpdateController;
        private ISingleServerConfigReader _settingsReader;
        private IAuthorizator _authorizator;
        private RtChannelsProvider _realTimeChannelsProviderDevice;
        private IRequestProcessorLocator _requestProcessorLocator;
        private CameraStreamsSource _cameraStreamsSource;
        private CameraSource _cameraSource;
        private SdkServerController _sdkServerController;
        private SdkConnectionController _sdkConnectionController;

        public CommonConfig CurrentConfig
        {
            get
            {
                return _commonConfiguration;
            }
            // Once the server id is known, each non-null config assigned here has this server's
            // own entry pointed at the local machine. During the first load in Dispatch, _serverId
            // is still empty, so the rewrite is skipped until a later assignment.
            private set
            {
                _commonConfiguration = value;
                if (_serverId != Guid.Empty && _commonConfiguration != null)
                    _commonConfiguration.GetServer(_serverId).Ip = "127.0.0.1";
            }
        }

        public GatewaySettings Settings { get; set; }

        /// <summary>
        /// Must run before Dispatch, because it fills the fields that Dispatch, ApplyConfiguration
        /// and Release use, and it sets the static resolver and sender on ServerRequestReader.
        /// </summary>
        public void Handle(ServiceProvider services)
        {
            _instance = this;
            ServerRequestReader.ServerForChannelResolver = services.GetService<IServerForChannelResolver>();
            ServerRequestReader.RequestSender = services.GetService<RequestSender>();
            services.GetService<IChannelsConfigReader>();
            _authorizator = services.GetService<IAuthorizator>();
            _settingsReader = services.GetService<ISingleServerConfigReader>();
            _commonConfigUpdateController = services.GetService<ConfigUpdateController>();
            _realTimeChannelsProviderDevice = services.GetService<RtChannelsProvider>();
            _requestProcessorLocator = services.GetService<IRequestProcessorLocator>();
            _cameraSource = services.GetService<CameraSource>();
            _sdkServerController = services.GetService<SdkServerController>();
            _sdkConnectionController = services.GetService<SdkConnectionController>();
            _cameraStreamsSource = services.GetService<CameraStreamsSource>();
            _logger = Log.GetMainLogger();
        }

        /// <summary>
        /// Returns false with a null service until Handle has stored an instance.
        /// </summary>
        internal static bool TryGetInstance(out GatewayService service)
        {
            service = _instance;
            return _instance != null;
        }

        /// <summary>
        /// Startup sequence whose failures are handled at different levels: missing settings end
        /// the host with code 1 before anything starts, a config load failure becomes a thrown
        /// exception, and a socket error on the info channel or a failure to set priority is only
        /// logged.
        /// </summary>
        public void Dispatch(CommandRequest host)
        {
            CommandLineOptions options = CommandLineOptions.Parse();
            Settings = options?.Settings;
            if (Settings == null)
            {
                Log.Write("No settings are specified on the command line.");
                host.Terminate(1, "");
                return;
            }
            try
            {
                // Both reads share one try, so a failure of any type in either of them is reported
                // as the single startup exception below, and the caught exception is not attached
                // to it.
                _networkingSettings = _settingsReader.TryGetServerSettings();
                CurrentConfig = UpdateCommonConfigFromServer();
            }
            catch (Exception)
            {
                Log.Write("Error loading config.");
                Console.WriteLine("Error loading config.");

                throw new GardalorException("Unable to start the application, becauseCould not get the system configuration.");
            }

            NetworkingServer serverOptions = new NetworkingServer(Settings.Port, "Mobile Gateway", _authorizator, _sdkServerController, _sdkConnectionController);
            serverOptions.SetRequestActionProcessor(new SdkRequestActionProcessor(_requestProcessorLocator));
            serverOptions.SetCoreClientConfiguration(SdkCoreClientModuleConfiguration.GetDefault());
            _networkingServer = serverOptions;
            // Insecure clients are admitted unless the loaded config allows only secure
            // connections for internal clients.
            _networkingServer.SetAccessForInsecureClients(!CurrentConfig.OnlySecureConnectionsAllowedForInternalClients);

            // Assigned after the first CurrentConfig assignment; StartInfoChannel and later config
            // assignments use it to find this server's entry.
            _serverId = options.ServerId;
            // The info channel is attempted only when server settings were read.
            if (_networkingSettings != null)
                try
                {
                    StartInfoChannel();
                }
                catch (SocketException exception)
                {
                    Log.Error(exception, "Failed to install the infocanal to the server");
                }
            SystemInfoProvider.SetLoadMonitor(_cameraSource.GetSystemEnvironment().GetLoadMonitor());

            _logger.Write("Started networkServer...");
            Console.WriteLine("Started networkServer...");

            // Ports of 0 or below are not registered.
            if (Settings.Port > 0)
            {
                ServiceHostFactory.GetInstance().GetPortRegistry().RegisterPort(Settings.Port, "GATEWAY_PORT");
            }

            try
            {
                if (!_networkingServer.Start())
                    Log.Write("Cannot start a network server.");
                else
                {
                    string message = string.Format("Network server started, port {0}", Settings.Port);
                    _logger.Write(message);
                    Console.WriteLine(message);
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception, string.Empty);
                host.Terminate(1, "");
            }

            try
            {
                // Idle priority makes the OS schedule other processes ahead of the gateway.
                Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Idle;
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Failed to establish priority");
            }

            // A missing limit becomes 0, which WaitForCpuUsageBelowLimit treats as no limit.
            _cpuUsageLimit = Settings.CpuUsageLimit.GetValueOrDefault();
            IArchiveInfoRequestCreator archiveInfoRequestCreator = new ServerAppArchiveInfoRequestCreator(_settingsReader);
            // The controller is started with a factory that always returns null.
            _commonConfigUpdateController.Start(_serverId, () => null, archiveInfoRequestCreator);

            try
            {
                bool instanceWasAlreadyCreated;
                // The name combines the application name and the port, so one instance can hold it
                // per port; for example, port 8080 gives a name ending in _8080.
                string mutexName = string.Format("{0}_{1}", ApplicationInfo.Name, Settings.Port);
                // The out value is true only when this call created the mutex. If another process
                // already owns that name, it is false and startup throws below. Where
                // NamedFileLock.IsNeeded is set, creating the mutex is not enough, and the named
                // file lock must also be held.
                _assemblyMutex = new Mutex(true, mutexName, out instanceWasAlreadyCreated);
                if (instanceWasAlreadyCreated && NamedFileLock.IsNeeded)
                {
                    _instanceLock = NamedFileLock.Hold(mutexName, true);
                    instanceWasAlreadyCreated = _instanceLock != null;
                }
                if (!instanceWasAlreadyCreated) 
                    throw new Exception("Failed to create mutex");
            }
            catch (Exception exception)
            {
                Log.Error(exception, string.Empty);
                host.Terminate(1, "");
            }

            // Started last, after the server, the config controller and the instance check.
            _cameraStreamsSource.Start();
        }

        /// <summary>
        /// Returns false at once when throttling is off. Otherwise it polls the current load and
        /// sleeps 5 to 19 ms per pass, because Next(0, 15) yields 0 to 14, and returns true if it
        /// waited at all. For example, with a limit of 70, readings of 85 and then 60 cause one
        /// sleep and a true result. There is no timeout, so a load that never drops keeps the
        /// caller blocked.
        /// </summary>
        public bool WaitForCpuUsageBelowLimit()
        {
            if (_cpuUsageLimit == 0 || _cpuUsageLimit == 100)
                return false;

            bool paused = false;
            LoadMonitor currentLoadInfo = _cameraSource.GetSystemEnvironment().GetLoadMonitor();
            while (currentLoadInfo.GetCurrentLoad().CpuUsage > _cpuUsageLimit)
            {
                paused = true;
                int randomMilliseconds;
                lock (_random)
                    randomMilliseconds = _random.Next(0, 15);
                Thread.Sleep(5 + randomMilliseconds);
            }

            return paused;
        }

        /// <summary>
        /// Stops the config controller and the server, then frees the mutex and file lock so that
        /// another instance on the same port can start, and finally cancels the token source.
        /// </summary>
        public void Release()
        {
            _commonConfigUpdateController.Stop();
            if (_networkingServer != null)
                _networkingServer.Stop();
            if (_assemblyMutex != null)
                _assemblyMutex.Dispose();
            _instanceLock?.Dispose();
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Returns the backup config from CommonConfigLoader; nothing in this method contacts a
        /// server.
        /// </summary>
        private CommonConfig UpdateCommonConfigFromServer()
        {
            return CommonConfigLoader.GetBackupConfig();
        }

        /// <summary>
        /// Loads the new config outside the lock, so a slow load does not hold up other callers.
        /// Provider errors are logged and rethrown, which leaves the current config untouched.
        /// </summary>
        public void ApplyConfiguration()
        {
            CommonConfig commonConfig;
            try
            {
                commonConfig = UpdateCommonConfigFromServer();
            }
            catch (Gardalor.ClientServer.ConfigProviderException exception)
            {
                Log.Error(exception, "Error updating the overall configuration.");
                throw;
            }

            lock (_settingsUpdateLockObject)
            {
                _logger.Write("The beginning of applying a new configuration ...");

                // The same Id and RevId mean the same revision, so nothing is applied.
                if (CurrentConfig != null && commonConfig != null && CurrentConfig.Id == commonConfig.Id && CurrentConfig.RevId == commonConfig.RevId)
                {
                    _logger.Write("Cancel configuration.");
                    return;
                }

                // With no new config, every device whose request processor is a
                // RequestProcessorBase is disconnected, and the current config is cleared.
                if (commonConfig == null)
                {
                    foreach (DeviceApp deviceApp in NetworkingServer.GetDevices().Values)
                        if (deviceApp.GetRequestProcessor() is RequestProcessorBase)
                            deviceApp.Disconnect();

                    CurrentConfig = null;
                }
                else if (CurrentConfig == null)
                {
                    // The first config is adopted as it is, with no channel comparison.
                    CurrentConfig = commonConfig;
                }
                else
                {
                    // Only channels that currently have a real-time channel are checked, and a
                    // channel that is missing from the new config or serializes differently is
                    // torn down. For example, if channel B was edited, clients bound to B are
                    // disconnected and B's real-time channels are stopped, while an unchanged
                    // channel A keeps running.
                    foreach (
                        SecChannel secChannel in
                        CurrentConfig.ChannelsConfig.SecChannels.Where(CertainRealTimeCameraChannelExists))
                    {
                        var storedSecChannel =
                            commonConfig.ChannelsConfig.SecChannels.FirstOrDefault(
                                x => x.Id == secChannel.Id);
                        if (storedSecChannel == null || !AreObjectsEquals(secChannel, storedSecChannel))
                        {
                            foreach (DeviceApp deviceApp in NetworkingServer.GetDevices().Values)
                            {
                                var eventSubscribedDeviceInfo = deviceApp.GetRequestProcessor() as RequestProcessorBase;
                                if (eventSubscribedDeviceInfo != null &&
                                    eventSubscribedDeviceInfo.GetChannelId() == secChannel.Id)
                                {
                                    // Processing stops before the device is disconnected.
                                    eventSubscribedDeviceInfo.StopProcessing();
                                    deviceApp.Disconnect();
                                }
                            }

                            _realTimeChannelsProviderDevice.StopChannel(secChannel.Id);
                        }
                    }

                    // The new config is adopted only after stale channels are stopped, and then
                    // the info channel is rebuilt against it.
                    CurrentConfig = commonConfig;
                    StartInfoChannel();
                }

                _logger.Write("The configuration is applied.");
            }
        }

        /// <summary>
        /// Rebuilds the local info connection: it resets the resolver, reads this server's port
        /// from CurrentConfig, configures TCP to the local machine, registers a connection channel
        /// with the superuser credentials and connects. Both _serverId and CurrentConfig must
        /// already be set.
        /// </summary>
        private void StartInfoChannel()
        {
            ForLocalGatewayResolver.Reset();

            int infoChannelPort = CurrentConfig.GetServer(_serverId).Port;
            var networkProtocol = NetworkProtocol.Tcp;

            ForLocalGatewayResolver.Configure("127.0.0.1", infoChannelPort, networkProtocol, CurrentConfig);

            var authInfo = new AuthInfo()
            {
                UserName = CurrentConfig.SuperUser,
                Password = CurrentConfig.SuperPass,
            };

            // The configured superuser password is also used as the pass hash value.
            User superUser = new User
            {
                Name = CurrentConfig.SuperUser,
                PassHash = CurrentConfig.SuperPass
            };

            NetworkProtocolProvider.Register(new MacroscopServerConnectionChannel("127.0.0.1", infoChannelPort, networkProtocol, superUser.Name, superUser.PassHash,
                UserType.SuperUser, AuthenticationMode.Gardalor), superUser);
            ForLocalGatewayResolver.Connect(CurrentConfig, authInfo);
        }

        /// <summary>
        /// Compares two objects by their serialized bytes. Different lengths give false at once;
        /// otherwise any differing byte gives false. For example, 10 bytes against 12 is false
        /// without a byte scan. Serialization errors are logged and rethrown, which aborts
        /// ApplyConfiguration.
        /// </summary>
        private static bool AreObjectsEquals(object o1, object o2)
        {
            try
            {
                var value1 = SerializationHelper.TrySerialize(o1);
                var value2 = SerializationHelper.TrySerialize(o2);
                if (value1.Length != value2.Length)
                    return false;

                bool flag = value1.Where((t, index) => t != value2[index]).Any();
                return !flag;
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error when comparing objects.SDH42543LJ.");
                throw;
            }
        }

        /// <summary>
        /// Filter for ApplyConfiguration that keeps only the channels the provider currently holds.
        /// </summary>
        private bool CertainRealTimeCameraChannelExists(SecChannel secChannel)
        {
            return _realTimeChannelsProviderDevice.IsRealTimeCameraChannelExist(secChannel.Id);
        }
    }
}
