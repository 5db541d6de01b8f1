/*
 * Keeps one event-reading connection per server and passes its events on to subscribers. Static
 * methods build instances from a CommonConfig into a shared dictionary keyed by server id, and
 * look them up by server or channel. Start launches a background thread that connects, sends the
 * current subscription set, then reads events in a loop. Events with an empty ChannelId go to
 * GlobalChannelEvent and the rest go to ChannelEvent. After a failure the thread reconnects.
 * Stopping runs through a DelayedAction timer, so a Start that arrives in time cancels a pending
 * switch-off.
 */
extern alias rp055;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;

using AppServices;
using DeviceTypes;
using LocalizedMessages;
using Logger = DeviceTypes.Logger;
using ServerInfoRequest = rp055::ServerCore.ServerInfoRequest;
using ServerInfoEx = rp055::ServerCore.ServerInfoEx;
using ServerRequestErrorException = rp055::ServerCore.ServerRequestErrorException;

namespace App.Archiving
{
    public class InfoChannel : AnalyticsBase
    {
        /// <summary>
        /// Static lock that serializes Start and the timed switch-off across all instances, and
        /// guards the shared count of reading channels.
        /// </summary>
        private static readonly object _infoChannels4ChangeLocker = new object();
        /// <summary>
        /// Identifies this client in the channel request and in every subscribe request, across
        /// reconnects.
        /// </summary>
        private readonly Guid _infoChannelClientId = Guid.NewGuid();
        /// <summary>
        /// Holds at most one entry per channel id, because AddNewEventSubscription merges types
        /// into an existing entry. The list also serves as the lock for every subscription change
        /// and subscribe request.
        /// </summary>
        private readonly List<ChannelEventSubscription> _eventSubscriptions = new List<ChannelEventSubscription>();
        private readonly ServerUrls _serverUrls;
        private readonly AuthInfo _authInfo;
        private readonly int _timeoutMs;
        /// <summary>
        /// Replaced on each connection; CheckInfoChannelFailed reads its IsAlive and the switch-off
        /// disposes it.
        /// </summary>
        private ArchiveConnection _dataReceiver;
        /// <summary>
        /// Created in Start. DoSubscribeEvents queues nothing while this is null, so subscribe
        /// requests made before Start or after a switch-off are not sent.
        /// </summary>
        private AsyncExecutor _asyncExecutor;
        private ThreadWrapper _infoChannelThread;
        /// <summary>
        /// Non-null while a switch-off is pending; Start and the timer callback clear it under the
        /// static lock.
        /// </summary>
        private DelayedAction _switcherOffHelper;
        /// <summary>
        /// Raised during switch-off so the reader's exception handlers neither log nor raise
        /// Disconnected for the failure the shutdown causes.
        /// </summary>
        private bool _exit;
        /// <summary>
        /// Starts as SelectedItems.CreateAll() and is included in every subscribe request.
        /// </summary>
        private SelectedItems<Guid> _availableSystemEvents = SelectedItems<Guid>.CreateAll();
        /// <summary>
        /// Tick count of the last periodic re-subscribe; the reading loop resends the subscription
        /// once 60000 ms have passed since it.
        /// </summary>
        private int _lastChannelReservationTimeTicks = Environment.TickCount;
        /// <summary>
        /// Each new subscribe request is built with this id and then replaces it with its own.
        /// </summary>
        private Guid _currentSubscriptionId = Guid.Empty;
        private static Logger _infoChannelLogger;

        /// <summary>
        /// Set from the server's reply in ConfigureServer or directly by SetConfigAndServer;
        /// SetKioskMode uses it to choose a second channel to start.
        /// </summary>
        private static Guid CurrentServerId = Guid.Empty;
        /// <summary>
        ///Количество открытых информационных каналов, по которым идет чтение потока данных
        ///</summary>
        private static int _infoChannelsOpenedForReadingCount = 0;

        /// <summary>
        /// Список информационных каналов.
        /// Может содержать один информационный канал для каждого из серверов системы.
        /// </summary>
        private static readonly Dictionary<Guid, InfoChannel> _infoChannels = new Dictionary<Guid, InfoChannel>();

        /// <summary>
        /// Does no I/O; nothing connects until Start, and timeoutMs is applied to the channel
        /// request before each connection attempt.
        /// </summary>
        public InfoChannel(ServerUrls serverUrls, AuthInfo authInfo, int timeoutMs = 30000)
        {
            _serverUrls = serverUrls;
            _authInfo = authInfo;
            _timeoutMs = timeoutMs;
        }

        /// <summary>
        /// Returns the client id generated for this instance, not a server id.
        /// </summary>
        public Guid Id => _infoChannelClientId;

        public bool IsRunning => _isInfoChannelReading;

        public bool IsInstalling => _isInstalling;

        /// <summary>
        /// Written by the reading thread and read from other threads, hence volatile.
        /// </summary>
        private volatile bool _isInfoChannelReading;

        private volatile bool _isInstalling;

        /// <summary>
        /// Raised on the reading thread when a connected or installing channel fails outside a
        /// switch-off; exceptions from handlers are logged and swallowed.
        /// </summary>
        public event EventHandler Disconnected;

        public event EventHandler Connected;

        public event NewChannelEventEventHandler GlobalChannelEvent;

        /// <summary>
        /// Also receives one synthetic ClientLimitExceededEvent per subscribed channel.
        /// </summary>
        public event NewChannelEventEventHandler ChannelEvent;

        /// <summary>
        /// The outer loop makes one connection per pass and the inner loop reads until cancellation
        /// or an exception. Any other failure clears the state, waits 3000 ms and reconnects. A
        /// ThreadAbortException ends the thread.
        /// </summary>
        private void InfoChannelProcess(ThreadArgs args)
        {
            try
            {
                var trustedConnection = !FeatureFlags.DisableTrustedConnection;
                // Built once and reused on every reconnect, so the client id stays the same across
                // connections.
                var channel = new InfoChannelRequest(_serverUrls, _authInfo, trustedConnection);
                channel.SetId(_infoChannelClientId);

                while (args.IsNotCanceled)
                {
                    try
                    {
                        channel.TimeoutMs = _timeoutMs;
                        // Also stored in the field so CheckInfoChannelFailed and the switch-off
                        // can reach the live connection; the using block disposes it however the
                        // inner loop ends.
                        using (var reader = _dataReceiver = new ArchiveConnection(channel))
                        {
                            // Reached only once the connection was constructed, so the state moves
                            // from installing to reading.
                            _isInfoChannelReading = true;
                            _isInstalling = false;
                            Log.Info(this, $"Instocanal with server {_serverUrls}.");

                            // A throwing Connected handler is logged so it cannot tear down the
                            // fresh connection.
                            try
                            {
                                OnConnected();
                            }
                            catch (Exception e)
                            {
                                Log.Error(this, e, "");
                            }

                            // The full subscription set is resent on every connect, including
                            // reconnects after a failure.
                            SendSubscribeEventsRequest();
                            while (args.IsNotCanceled)
                            {
                                var o = reader.GetNextObject();
                                // A null read means nothing arrived. If the connection is no
                                // longer alive, CheckInfoChannelFailed throws, which drops into
                                // the reconnect path; otherwise reading simply continues.
                                if (o == null)
                                {
                                    CheckInfoChannelFailed();
                                    continue;
                                }
                                // Cancellation can be requested while GetNextObject is waiting, so
                                // it is checked again before the object is handled.
                                if (!args.IsNotCanceled)
                                    break;

                                // Checked only when an object arrives, keep-alives included, so
                                // the re-subscribe happens on the first object after 60000 ms.
                                if (TimeHelper.IsElapsed(_lastChannelReservationTimeTicks, 60000d))
                                {
                                    SendSubscribeEventsRequest();
                                    _lastChannelReservationTimeTicks = Environment.TickCount;
                                }

                                // Every non-null object is treated as a CoreEvent; any other type
                                // throws InvalidCastException and leads to a reconnect.
                                var channelEvent = (CoreEvent)o;

                                if (channelEvent.RawEvent is KeepAliveEvent)
                                {
                                    //Do nothing
                                }
                                else
                                {
                                    // The limit event is copied to every subscribed channel as a
                                    // ChannelEvent with default initiator type and category. The
                                    // original then still falls through to normal dispatch by its
                                    // own ChannelId.
                                    if (channelEvent.RawEvent is ClientLimitExceededEvent limitExceeded)
                                    {
                                        var channelEventHandler = ChannelEvent;
                                        if (channelEventHandler != null)
                                        {
                                            // Ids are copied under the lock so handlers run
                                            // without holding it.
                                            var channels = new List<Guid>();
                                            lock (_eventSubscriptions)
                                                channels.AddRange(_eventSubscriptions.Select(@params => @params.ChannelId));

                                            foreach (var channelId in channels)
                                            {
                                                var coreEvent = CoreEvent.CreateChannelEvent(channelId, new ClientLimitExceededEvent(limitExceeded.MaxClients), SystemInitiators.FromType(default(SystemInitiatorTypes)), default(EventCategories));
                                                channelEventHandler(this, new NewChannelEventEventArgs(coreEvent, Guid.Empty));
                                            }
                                        }
                                    }

                                    // Example: ChannelId Guid.Empty goes to GlobalChannelEvent and
                                    // any other id to ChannelEvent; with no handler attached the
                                    // event is dropped.
                                    var eventHandler = channelEvent.ChannelId == Guid.Empty ? GlobalChannelEvent : ChannelEvent;
                                    if (eventHandler == null)
                                        continue;

                                    // Handlers run on the reading thread, and an exception from
                                    // one leaves the using block and forces a reconnect.
                                    eventHandler(this, new NewChannelEventEventArgs(channelEvent, Guid.Empty));
                                }
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        if (_isInfoChannelReading)
                            Log.Info(this, $"Stop the Info Channel with the server {_serverUrls}.");

                        _isInfoChannelReading = false;
                        _isInstalling = false;
                        // ResetAbort stops the abort from being rethrown at the end of the catch,
                        // so the return ends the thread normally.
                        Thread.ResetAbort();
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Because both flags are cleared after every pass, a reconnect attempt
                        // that fails before a connection is built goes unreported. Only failures
                        // of an installing or established channel are logged and raised as
                        // Disconnected.
                        if (!_exit && (_isInfoChannelReading || _isInstalling))
                        {
                            if (_isInstalling)
                            {
                                Log.Exception(this, ex, $"Failed to install the info channel with the server {_serverUrls}.");
                                Log.Info(this, $"Failed to install the info channel with the server {_serverUrls}.");
                                _isInstalling = false;
                            }
                            else
                            {
                                Log.Exception(this, ex, $"Cut the Info Channel with the server {_serverUrls}.");
                                Log.Info(this, $"Cut the Info Channel with the server {_serverUrls}.");
                            }

                            try
                            {
                                OnChannelFailed();
                            }
                            catch (Exception e)
                            {
                                Log.Error(this, e, "");
                            }
                        }
                    }

                    _isInfoChannelReading = false;
                    _isInstalling = false;

                    // Pauses 3000 ms between connection attempts unless cancelled.
                    if (args.IsNotCanceled)
                        ThreadUtils.SleepSmart(3000);
                }
            }
            catch (Exception e)
            {
                if (!_exit)
                    Log.Error(this, e, "");
            }
        }

        /// <summary>
        /// Turns a dead connection into an exception so the reading loop takes its reconnect path.
        /// </summary>
        private void CheckInfoChannelFailed()
        {
            if (!_dataReceiver.IsAlive)
                throw new ServerRequestErrorException(CameraMessages.InfoChannelFailedAfterReservation());
        }

        /// <summary>
        /// If a switch-off is pending, Start only cancels it and leaves the running thread in
        /// place. Otherwise it creates the executor and thread if they are missing. Only a new
        /// thread sets the installing state and adds to the reading count.
        /// </summary>
        public void Start()
        {
            lock (_infoChannels4ChangeLocker)
            {
                if (_switcherOffHelper != null)
                {
                    _switcherOffHelper.CancelEvent();
                    _switcherOffHelper = null;

                    return;
                }

                if (_asyncExecutor == null)
                    _asyncExecutor =
                        new AsyncExecutor($"InfoChannel refresh subscription Id={_infoChannelClientId} Server={_serverUrls}", 1, 0);

                if (_infoChannelThread == null)
                {
                    _infoChannelThread = ThreadWrapper.Run(InfoChannelProcess, $"iChReadingThread server = {_serverUrls}");
                    _exit = false;
                    _isInstalling = true;
                    _infoChannelsOpenedForReadingCount++;
                }
            }
        }

        /// <summary>
        /// Does nothing without a reading thread. Unforced, it schedules the stop after 60000 ms
        /// and keeps an already pending stop as it is. Forced, it cancels any pending stop and
        /// schedules one with a 0 ms delay.
        /// </summary>
        public void ScheduleSwitchOff(bool forceStop = false)
        {
            if (_infoChannelThread == null)
                return;

            if (forceStop)
            {
                _switcherOffHelper?.CancelEvent();
                _switcherOffHelper = null;
            }

            if (_switcherOffHelper != null)
                return;

            _switcherOffHelper = new DelayedAction("InfoChnSwitchOff", SwitchOffThreadReadingOnTimer);
            _switcherOffHelper.RunEvent(forceStop ? 0 : 60 * 1000);
        }

        /// <summary>
        /// The null check under the lock makes this a no-op if Start cancelled the switch-off in
        /// the meantime.
        /// </summary>
        private void SwitchOffThreadReadingOnTimer()
        {
            lock (_infoChannels4ChangeLocker)
            {
                if (_switcherOffHelper == null)
                    return;

                _switcherOffHelper = null;
                // Raised before the thread is stopped so the failure the shutdown causes is not
                // reported.
                _exit = true;
                _infoChannelThread?.InterruptAndStop();
                // With the executor gone, subscription changes are not sent until Start creates a
                // new one.
                _asyncExecutor?.Dispose();
                _asyncExecutor = null;
                _dataReceiver?.Dispose();
                // Clearing the thread lets the next Start launch a fresh one.
                _infoChannelThread = null;
            }
        }

        /// <summary>
        /// Takes the subscription lock and then, through Start, the static lock, the same order as
        /// RemoveSubscription. When not yet connected, the reading thread sends the set once it
        /// connects.
        /// </summary>
        public void AddSubscription(ChannelEventSubscription eventSubscription)
        {
            lock (_eventSubscriptions)
            {
                AddNewEventSubscription(eventSubscription);

                Start();

                if (IsRunning)
                    SendSubscribeEventsRequest();
            }
        }

        /// <summary>
        /// An equal set sends nothing; a changed set is stored and, while connected, sent right
        /// away.
        /// </summary>
        public void SetAvailableSystemEvents(SelectedItems<Guid> availableSystemEvents)
        {
            if (availableSystemEvents == null)
                throw new ArgumentNullException("availableSystemEvents");

            lock (_eventSubscriptions)
            {
                if (_availableSystemEvents.Equals(availableSystemEvents))
                    return;

                _availableSystemEvents = availableSystemEvents;
                if (IsRunning)
                    SendSubscribeEventsRequest();
            }
        }

        private void SendSubscribeEventsRequest()
        {
            lock (_eventSubscriptions)
            {
                DoSubscribeEvents();
            }
        }

        /// <summary>
        /// Subtracts the subscription and always resends the set. Example: if the last subscription
        /// leaves while reading and two channels are counted, the count drops to 1 and a stop is
        /// scheduled after 60000 ms; with a count of 1 nothing is scheduled.
        /// </summary>
        public void RemoveSubscription(ChannelEventSubscription s)
        {
            lock (_eventSubscriptions)
            {
                RemoveEventsSubscriptions(s);
                DoSubscribeEvents();

                if (_eventSubscriptions.Count == 0 && _isInfoChannelReading)
                {
                    lock (_infoChannels4ChangeLocker)
                    {
                        if (_infoChannelsOpenedForReadingCount == 1)
                            return;

                        _infoChannelsOpenedForReadingCount--;
                    }

                    ScheduleSwitchOff();
                }
            }
        }

        /// <summary>
        /// The caller must hold the subscription lock. The list is copied into the request, and the
        /// server call is queued on the executor rather than run on the caller's thread.
        /// </summary>
        private void DoSubscribeEvents()
        {
            var request = new SubscribeEventsRequest(
                _serverUrls,
                _infoChannelClientId,
                _eventSubscriptions.ToList(),
                _availableSystemEvents,
                _currentSubscriptionId,
                _authInfo);

            _currentSubscriptionId = request.Id;

            _asyncExecutor?.ExecuteAsync(() => ArchiveConnection.ExecuteServerCommand(request));
        }

        private void OnConnected()
        {
            Connected?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Raises Connected on the caller's thread, and only while the channel is reading.
        /// </summary>
        public void ReportConnected()
        {
            if (IsRunning)
                OnConnected();
        }

        /// <summary>
        /// Example: an entry for channel A with types X plus a new subscription for A with Y
        /// becomes one new entry with GetCombinedValue(Y, X). If combining changes nothing, the
        /// list is left as it is.
        /// </summary>
        private void AddNewEventSubscription(ChannelEventSubscription channelEventsSubscription)
        {
            var findedChannelEventsSubscription = _eventSubscriptions.Find(s => s.ChannelId == channelEventsSubscription.ChannelId);
            if (findedChannelEventsSubscription == null)
            {
                _eventSubscriptions.Add(channelEventsSubscription);
            }
            else
            {
                var combinedEventTypes = ChannelEventTypesHelper.GetCombinedValue(
                    channelEventsSubscription.ChannelEventTypes,
                    findedChannelEventsSubscription.ChannelEventTypes);

                if (combinedEventTypes != findedChannelEventsSubscription.ChannelEventTypes)
                {
                    _eventSubscriptions.Remove(findedChannelEventsSubscription);

                    var newChannelEventSubscription = new ChannelEventSubscription(channelEventsSubscription.ChannelId, combinedEventTypes);
                    _eventSubscriptions.Add(newChannelEventSubscription);
                }
            }
        }

        /// <summary>
        /// The entry is removed only when GetCombinedValue of both equals the types being removed;
        /// otherwise it stays with all its stored types.
        /// </summary>
        private void RemoveEventsSubscriptions(ChannelEventSubscription channelEventsSubscription)
        {
            var findedChannelEventsSubscription = _eventSubscriptions.Find(s => s.ChannelId == channelEventsSubscription.ChannelId);
            if (findedChannelEventsSubscription == null)
                return;

            var combinedEventTypes = ChannelEventTypesHelper.GetCombinedValue(
                channelEventsSubscription.ChannelEventTypes,
                findedChannelEventsSubscription.ChannelEventTypes);

            if (combinedEventTypes == channelEventsSubscription.ChannelEventTypes)
                _eventSubscriptions.Remove(findedChannelEventsSubscription);
        }

        private void OnChannelFailed()
        {
            var eventHandler = Disconnected;
            eventHandler?.Invoke(this, new EventArgs());
        }

        public Logger LoggerInstance
        {
            get
            {
                // Fetched on first use and shared by all instances.
                if (_infoChannelLogger == null)
                    _infoChannelLogger = ErrorLogger.GetLogger("InfoChannel");
                return _infoChannelLogger;
            }
        }

        public string GetFormattedLogStr(string logStr)
        {
            return logStr;
        }

        /// <summary>
        /// Null until a setter below runs; while null, the channel lookups return null.
        /// </summary>
        public static CommonConfig Config { get; private set; }
        /// <summary>
        /// Fetches a single-user config from the server, then hands it with the server's address to
        /// ConfigureServer, which contacts the server again.
        /// </summary>
        public static void InitializeFromProvider(ConfigRequestContext server)
        {
            var config = new ConfigProvider(new ServerUrls(server.GetServerUrl()), server.GetAuthInfo()).GetSingleUserConfig(default(ClientsConfigPriority));
            ConfigureServer(server.Ip, server.Port, server.GetNetworkProtocol(), config);
        }

        public static void SetConfig(CommonConfig config)
        {
            Config = config;
        }

        public static void SetConfigAndServer(CommonConfig config, Guid serverId)
        {
            Config = config;
            CurrentServerId = serverId;
        }
        
        /// <summary>
        /// Stores the config even when null. With a config, it asks the server for its id and the
        /// client's IP and records both. Throws NullReferenceException when the reply is not a
        /// ServerInfoEx.
        /// </summary>
        public static void ConfigureServer(string ip, int port, NetworkProtocol protocol, CommonConfig config)
        {
            var urlsection = new ServerUrls(ServerUrlFactory.GetServerUrl(ip, port, protocol));
            Config = config;

            if (Config != null)
            {
                var info = ArchiveConnection.ReceiveObject(new ServerInfoRequest(urlsection)) as ServerInfoEx;
                if (info == null)
                    throw new NullReferenceException("serverInfo");

                CurrentServerId = info.ServerId;
                ServerUrlFactory.ClientIp = info.ClientIp;
                // A server missing from the config still updates CurrentServerId and ClientIp
                // above.
                if (!Config.HasServer(info.ServerId))
                    return;

                // The configured entry takes the Ip (compared case-insensitively) and Port that
                // were just used to reach the server.
                var server = Config.GetServer(info.ServerId);
                if(String.Compare(server.Ip, ip, StringComparison.OrdinalIgnoreCase)!=0)
                    server.Ip = ip;
                if(server.Port!=port)
                    server.Port = port;
            }
        }

        /// <summary>
        /// Rebuilds all instances with the kiosk credentials and starts the first one in dictionary
        /// order. Unless CurrentServerId is empty or equals that channel's Id, it also starts the
        /// channel stored under CurrentServerId.
        /// </summary>
        public static void SetKioskMode(AuthInfo kioskAuthInfo)
        {
            // Config must be set, since CreateInstances iterates its Servers.
            CreateInstances(Config, kioskAuthInfo);
            if(_infoChannels.Count > 0)
            {
                var infoChannel = _infoChannels.Values.First();
                infoChannel.Start();
                if(CurrentServerId == Guid.Empty || infoChannel.Id == CurrentServerId)
                    return;

                // With no matching key, FirstOrDefault yields a default pair whose Value is null,
                // which the check below covers.
                var currChannel = _infoChannels.FirstOrDefault(item => item.Key == CurrentServerId).Value;
                if(currChannel != null)
                    currChannel.Start();
            }
        }

        public static void CreateInstances(CommonConfig config, AuthInfo authInfo)
        {
            foreach(var server in config.Servers)
            {
                CreateInstanceForServer(server.Id, config, authInfo);
            }
        }

        /// <summary>
        /// Builds the URLs from the session's network protocol and the timeout from the server's
        /// UseFastReservation setting; the new instance takes any old one's place under the same
        /// id.
        /// </summary>
        public static void CreateInstanceForServer(Guid id, CommonConfig config, AuthInfo authInfo)
        {
            var server = config.GetServer(id);
            var net = AppSession.GetNetworkProtocol();
            var urlsection = Gardalor.Config.SecServerExtensions.GetServerUrls(server, net);
            var tmp = ArchiveConnection.GetRequestTimeout(server.UseFastReservation);
            var infoChannel = new InfoChannel(urlsection, authInfo, tmp);
            if(_infoChannels.ContainsKey(server.Id))
                _infoChannels.Remove(server.Id);
            _infoChannels.Add(server.Id, infoChannel);
        }

        /// <summary>The info channels of all servers.</summary>
        public static List<InfoChannel> GetAllInstances() => _infoChannels.Values.ToList();

        /// <summary>
        /// Получить инф. канал для канала с заданным Id
        /// </summary>
        public static InfoChannel GetInstanceByChannel(Guid channelId)
        {
            // Null when no config is set, no server owns the channel, or that server has no
            // instance.
            var server = Config?.GetServerByChannel(channelId);
            return server == null || !_infoChannels.ContainsKey(server.Id)
                       ? null
                       : _infoChannels[server.Id];
        }

        /// <summary>
        /// Получить инф. канал для резервирования канала с заданным Id
        /// </summary>
        public static InfoChannel GetReservingInstanceByChannel(Guid channelId)
        {
            if (Config == null)
                return null;

            var server = Config.GetReservingServerByChannel(channelId);
            // A server with no instance makes the indexer throw KeyNotFoundException.
            return server == null ? null : _infoChannels[server.Id];
        }

        public static IEnumerable<InfoChannel> GetAllInfoChannels()
        {
            // Returns the dictionary's live value collection, whereas GetAllInstances returns a
            // copied list.
            return _infoChannels.Values;
        }

        /// <summary>
        /// Отложенная остановка процесса чтения информационного канала заданного сервера
        /// </summary>
        public static void ScheduleSwitchOffForServer(Guid serverid)
        {
            // Throws KeyNotFoundException for an unknown server id; the stop uses the 60000 ms
            // delay.
            _infoChannels[serverid].ScheduleSwitchOff();
        }

        /// <summary>
        /// Остановка процесса чтения всех информационных каналов
        /// </summary>
        public static void ScheduleSwitchOffAll()
        {
            foreach (var c in _infoChannels.Values)
            {
                // Forced, so each channel that has a thread is switched off without the 60000 ms
                // delay.
                c.ScheduleSwitchOff(true);
            }
        }
    }
}
