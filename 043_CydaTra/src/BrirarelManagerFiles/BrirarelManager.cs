/*
 * Connects a client to a video server. GetConfigAsync loads the server configuration. Callers then
 * get one FrameChannel per channel, and UpdateCameras tells the server, through one FrameReceiver
 * stream, which channels to send. Frames and info messages that arrive on that stream are routed
 * back to channels by matching query ids. The FrameChannels dictionary is shared by callers,
 * receiver callbacks and timers, so every access to it takes a lock on it. Camera updates and
 * archive fragment requests pass through delay timers so bursts of calls become fewer server
 * requests, and PTZ requesters are created per channel on demand and cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Serialization;
using CydaTra.ConfigObjects;
using CydaTra.PTZ;
using CydaTra.UserSession;
using CydaTra.Utils;

namespace CydaTra.BrirarelManagerFiles
{
    public class BrirarelManager
    {
        /// <summary>
        /// Buffer length in milliseconds given to each new FrameChannel unless ChangeBufferSize
        /// sets another value.
        /// </summary>
        public const int DefaultBufferSizeMs = 700;
        private HttpWebRequest _configLoadWebReq;

        protected string Username;
        protected string Password;
        protected readonly Dictionary<Guid, FrameChannel> FrameChannels = new Dictionary<Guid, FrameChannel>();
        protected string UserType;
        private readonly Dictionary<Guid, PtzRequester> _ptzRequesters = new Dictionary<Guid, PtzRequester>();
        /// <summary>
        /// One id per manager, passed both to the config request and to the session helper so they
        /// refer to the same user session.
        /// </summary>
        private readonly Guid _userSessionId = Guid.NewGuid();
        private string _serverUri;
        /// <summary>
        /// Read only when a FrameChannel is created, so ChangeBufferSize affects channels created
        /// afterwards and not existing ones.
        /// </summary>
        private int _bufferSize = DefaultBufferSizeMs;
        private string _queryParamsString;
        protected readonly Dictionary<Guid, FrameReceiver> FrameReceivers = new Dictionary<Guid, FrameReceiver>();
        private UserSessionHelper _sessionHelper;
        private FrameReceiver _frameReceiver;
        public event EventHandler<ConfigLoadedEventArgs> ConfigLoadedEvent;
        private readonly Timer _delayedUpdateTimer;
        private readonly DispatcherTimer _delayedArchiveFragmentsRequestTimer;
        private Action _getArchiveFragmentsAsync;
        private readonly IUtils _utils;

        public BrirarelManager()
        {
            _utils = PlatformDependentCreator.Instance.GetUtils();
            // The single-argument Timer constructor leaves the timer stopped until Change is
            // called. The callback runs UpdateCameras on a pool thread and then disables the
            // timer, so UpdateCamerasWithDelay works as a debounce.
            _delayedUpdateTimer = new Timer(a =>{
                    UpdateCameras();
                    _delayedUpdateTimer.Change(-1, -1);
                });

            // Ticks run on the dispatcher thread. Each tick invokes whatever archive request was
            // stored last and then stops the timer, so it fires once per start.
            _delayedArchiveFragmentsRequestTimer = new DispatcherTimer {Interval = new TimeSpan(0, 0, 0, 0, 500)};
            _delayedArchiveFragmentsRequestTimer.Tick += (o, e) =>
                {
                    _getArchiveFragmentsAsync.Invoke();
                    _delayedArchiveFragmentsRequestTimer.Stop();
                };
        }

        protected void CreatePtzRequsters()
        {
            // Runs off the calling thread. It waits four seconds, then creates a requester for
            // each PTZ-enabled channel three seconds apart; for example, three such channels get
            // requesters at about 4, 7 and 10 seconds. Each new requester immediately asks its
            // server for capabilities.
            ThreadPool.QueueUserWorkItem(a =>
            {
                Thread.Sleep(4000);
                foreach (ChannelDescription channel in ServerConfig.AvailableChannels.Where(channel => channel.IsPtzOn))
                {
                    GetPtzRequester(channel.Id);
                    Thread.Sleep(3000);
                }
            });
        }

        public ServerConfig ServerConfig { get; private set; }

        public void GetConfigAsync(string serveraddress, string port, string username, 
            string company, string password, int networkId, string scheme = "http", string userType = "internal")
        {
            Username = username;
            Password = password;
            UserType = userType;
            _serverUri = String.Format("{2}://{0}:{1}", serveraddress, port, scheme);
            _sessionHelper = new UserSessionHelper(_serverUri, Username, Password, _userSessionId);

            IConfigLoader configLoader = PlatformDependentCreator.Instance.GetConfigLoader();
            // The handler unsubscribes itself on its first call, so each loader delivers at most
            // one ConfigLoaded to this manager.
            configLoader.ConfigLoaded += ConfigLoader_ConfigLoaded;
            // Only an HttpWebRequest result is kept. Any other result leaves the field null, and
            // AbortLastConfigRequest then does nothing.
            _configLoadWebReq = configLoader.GetConfigAsync(serveraddress, port, username, company, password, scheme,
                                               _userSessionId, networkId, userType) as HttpWebRequest;
        }

        public void AbortLastConfigRequest()
        {
            if (_configLoadWebReq != null) _configLoadWebReq.Abort();
        }

        public void ChangeBufferSize(int bufferSize)
        {
            _bufferSize = bufferSize;
        }

        public FrameChannel GetFrameChannel(Guid channelId)
        {
            lock (FrameChannels)
            {
            // Returns the cached channel when there is one, so all callers share one FrameChannel
            // per id. Otherwise it needs ServerConfig loaded, and it returns null for ids that are
            // not in AvailableChannels.
            if (FrameChannels.ContainsKey(channelId)) return FrameChannels[channelId];

            ChannelDescription chd = ServerConfig.AvailableChannels.FirstOrDefault(c => channelId == c.Id);
            if (chd == null) return null;
            var frMaker = new FrameChannel(chd, _bufferSize);
            // A channel that reports unsupported video triggers a delayed resend of the camera
            // query.
            frMaker.VideoNotSupported += frCh_VideoNotSupported;
            FrameChannels.Add(channelId, frMaker);
            return frMaker;
            }
        }

        private void frCh_VideoNotSupported(object sender, EventArgs e)
        {
            UpdateCamerasWithDelay();
        }

        private void ConfigLoader_ConfigLoaded(object source, ConfigLoadedEventArgs arg)
        {
            var configLoader = source as IConfigLoader;
            if (configLoader == null) return;
            configLoader.ConfigLoaded -= ConfigLoader_ConfigLoaded;
            // ServerConfig is set before ConfigLoadedEvent is raised, so handlers can already call
            // GetFrameChannel. PTZ requesters are started only when a config arrived.
            ServerConfig = arg.ServerConfig;
            if(ConfigLoadedEvent != null) ConfigLoadedEvent(source, arg);
            if(ServerConfig != null) CreatePtzRequsters();
        }

        private string CreateQueryParams()
        {
            // Collects the query entries of every existing channel under the lock and serializes
            // them as one DataQueryParams XML document. With no channels, the camera list in the
            // document is empty.
            var queriedCams = new List<DataQueryChannelParams>();
            lock (FrameChannels)
            {
                foreach (var frameChannel in FrameChannels.Values)
                {
                    queriedCams.AddRange(frameChannel.GetQueriedChannels());
                }
            }

            var dataQueryParams = new DataQueryParams
            {
                QueryCameras = queriedCams
            };
            var xmlS = new XmlSerializer(typeof(DataQueryParams));
            StringWriter stringWriter;
            using (stringWriter = new StringWriter())
            {
                xmlS.Serialize(stringWriter, dataQueryParams);
            }
            // StringWriter keeps its text after disposal, so converting it here still yields the
            // serialized XML.
            return stringWriter + string.Empty;
        }

        public virtual void UpdateCameras()
        {
            try
            {
                // The first call only starts the receiver. Its Started event calls UpdateCameras
                // again, and that second pass sends the query, because the request needs the
                // receiver's SessionId.
                if (_frameReceiver == null)
                {
                    CreateFrameReciever();
                    return;
                }
                _queryParamsString = CreateQueryParams();
                var updRequest = new UpdateRequest();
                updRequest.Start(_serverUri, Username, Password, _frameReceiver.SessionId, _queryParamsString, UserType);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so callers such as the timer callback never
                // see an exception.
                SLogger.LogException(e);
            }
        }

        public void UpdateCamerasWithDelay()
        {
                // Each call restarts the 300 ms countdown. For example, calls at 0, 100 and 200 ms
                // produce a single UpdateCameras at about 500 ms.
                _delayedUpdateTimer.Change(300, 300);
        }

        private void frameReceiver_Started(object sender, EventArgs args)
        {
            UpdateCameras();
        }

        private void CreateFrameReciever()
        {
            _frameReceiver = new FrameReceiver();
            _frameReceiver.FrameReady += frameReceiver_FrameReady;
            _frameReceiver.Started += frameReceiver_Started;
            _frameReceiver.InfoReady += frameReceiver_InfoReady;
            // The receiver streams from "/data" on the main server with the login and password
            // escaped. Null credentials become empty strings.
            _frameReceiver.Source = new Uri(String.Format("{0}/data?login={1}&password={2}&usertype={3}",
                                                          _serverUri, Uri.EscapeDataString(Username ?? string.Empty), Uri.EscapeDataString(Password ?? string.Empty), UserType));
            _frameReceiver.Start();
        }

        public void ClearFrameReciever()
        {
            // Detaches the handlers and drops the receiver, so the next UpdateCameras starts a new
            // stream with a new SessionId.
            if (_frameReceiver != null)
            {
                _frameReceiver.Stop();
                _frameReceiver.FrameReady -= frameReceiver_FrameReady;
                _frameReceiver.Started -= frameReceiver_Started;
                _frameReceiver = null;
                GC.Collect();
            }
        }

        protected virtual string GetServerUrlByChannel(Guid channelId)
        {
            var chd = ServerConfig.AvailableChannels.FirstOrDefault(c => c.Id == channelId);
            // Channels that are not in the configuration fall back to the main server address.
            return chd == null ? _serverUri : GetServerUrlByServerId(chd.AttachedToServer);
        }

        protected virtual string GetServerUrlByServerId(Guid serverId)
        {
            var url = !ServerConfig.Servers.ContainsKey(serverId) ||
                      string.IsNullOrEmpty(ServerConfig.Servers[serverId].ConnectionUrl)
                          ? _serverUri
                          : ServerConfig.Servers[serverId].ConnectionUrl;
            if (!url.StartsWith("http")) url = "http://" + url;
            return url;
        }

        public void GetArchiveFragments(Guid channelId, GotArchiveFragmentsEventHandler gotArchiveFragmentsEventHandler, DateTime fromTime, DateTime toTime)
        {
            // The URL map is built now, so the delayed request uses the addresses resolved at call
            // time.
            var serversUrls = new Dictionary<Guid, string>();
            foreach (var serverId in ServerConfig.Servers.Keys)
            {
                var url = GetServerUrlByServerId(serverId);
                serversUrls[serverId] = url;
            }
            var req = new ArchiveFragmentsRequest();
            _getArchiveFragmentsAsync = () => req.GetArchiveFragmentsAsync(serversUrls, Username, Password, channelId, fromTime, toTime, gotArchiveFragmentsEventHandler, UserType);
            // A timer that is already running is not restarted. A burst of calls is therefore sent
            // once, 500 ms after the first call, with the arguments of the last call.
            if (!_delayedArchiveFragmentsRequestTimer.IsEnabled)
                _delayedArchiveFragmentsRequestTimer.Start();

        }

        public void UpdateFpsOnAllCamers(int fps)
        {
            try
            {
                lock (FrameChannels)
                {
                    foreach (FrameChannel frameChannel in FrameChannels.Values)
                    {
                        frameChannel.UpdateFps(fps);
                    }
                }
                // A new rate reaches the server only through the next query, so a delayed update
                // is scheduled after all channels have been changed.
                UpdateCamerasWithDelay();
            }
            catch (Exception exception)
            {
                Utils.SLogger.LogException(exception);
            }
        }

        protected void frameReceiver_FrameReady(object sender, FrameReadyEventArgs args)
        {
            try
            {
                lock (FrameChannels)
                {
                    foreach (var frameChannel in FrameChannels.Values)
                    {
                        // A frame goes to every channel whose real-time, archive or advanced query
                        // id matches it, so channels that share an id each receive it.
                        if (frameChannel.RealTimeQueryId != args.Data.QueryId && frameChannel.ArchiveQueryId != args.Data.QueryId && frameChannel.AdvancedQuertid != args.Data.QueryId) continue;
            
                        if (args.Data.IsSound)
                        {
                            AudioCodec audioCodec;
                            // The first five characters of the content type are dropped and the
                            // rest is parsed as an AudioCodec name. Values that do not parse
                            // become Unknown.
                            if (!_utils.TryParseEnum(args.Data.ContentType.Substring(5), out audioCodec)) audioCodec = AudioCodec.Unknown;
                            frameChannel.SetSoundFrame(new SoundFrameInfo { IsArchive = args.Data.IsArchive, Frame = args.Data.Data, TimeStamp = args.Data.Time, ContentType = args.Data.ContentType, SoundFormat = audioCodec });
                            continue;
                        }
                        frameChannel.SetVideoFrame(GetFrameInfo(args.Data));
                    }
                }
            }
            catch (Exception exception)
            {
                Utils.SLogger.LogException(exception);
            }
        }

         /// <summary>
         /// Copies the receiver result field by field. The frame byte array is shared, not copied.
         /// </summary>
         private static FrameInfo GetFrameInfo(RawHttpDataWorkerResult data)
         {
             return new FrameInfo { IsArchive = data.IsArchive, Frame = data.Data, TimeStamp = data.Time, ContentType = data.ContentType, EndOfArchive = data.EndOfArchive, QueryId = data.QueryId }; 
         }

        protected void frameReceiver_InfoReady(object source, RawChannelInfoEventArgs args)
        {
            FrameChannel frCh;
            lock (FrameChannels)
            {
                // Only the lookup holds the lock, and SetInfoMessage runs outside it. When no
                // channel has a matching InfoQueryId, the message is dropped.
                frCh = FrameChannels.FirstOrDefault(c => c.Value.InfoQueryId == args.QueryId).Value;
            }
            if (frCh == null) return;
            frCh.SetInfoMessage(args.XmlInfo);
        }

        public PtzRequester GetPtzRequester(Guid channelId)
        {
            PtzRequester ptzRequester;
            // One requester is cached per channel. Creating it starts its capabilities and presets
            // downloads, and its URL comes from the channel's own server.
            if (!_ptzRequesters.TryGetValue(channelId, out ptzRequester))
            {
                ptzRequester = new PtzRequester(GetServerUrlByChannel(channelId), Username, Password, channelId, UserType);
                _ptzRequesters[channelId] = ptzRequester;
            }
            return ptzRequester;
        }

        public void SendDeleteUserSession()
        {
            // Both session calls need GetConfigAsync to have run first, because that is where the
            // session helper is created.
            _sessionHelper.DeleteUserSession();
        }

        public void StartKeepAliveSessionTimer()
        {
            _sessionHelper.StartKeepAliveSessionTimer();
        }
        
    }
}
