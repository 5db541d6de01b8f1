/*
 * Keeps the real-time camera channels opened for users, keyed by channel id and user, and builds
 * them on demand from the common config. GetOrCreateChannel reuses a cached channel, or creates,
 * caches and starts one, under a lock. StopChannel and the repository's reassignment event stop
 * the matching instances and then remove them. Each new channel gets all event types and only its
 * main video, and it reports received frames to the stream statistics when the streams source
 * supports that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Frames2;
using Imaging;
using ServerConnection;

namespace CameraStreamsStatistics
{
    internal partial class RtChannelsProvider : IRtChannelsProvider, IConfigChangeNotifier
    {
        /// <summary>
        /// Guards repository changes; stopping channels runs outside it, and only the removal runs
        /// inside.
        /// </summary>
        readonly object _lockObject = new object();
        /// <summary>
        /// Holds channels by user as well as by id, so one channel id can map to several instances.
        /// </summary>
        private readonly ChannelRepository _rtChannelDictionary = new ChannelRepository();
        public event Action<Guid> RtChannelAdded;
        public event Action<Guid> RtChannelRemoving;
        public event Action<Guid> RtChannelRemoved;
        public event Action<Guid> RtChannelStoped;
        public event Action<Guid> RtChannelStarted;
        public bool IsRealTimeCameraChannelExist(Guid channelId)
        {
            return _rtChannelDictionary.IsContain(channelId);
        }

        /// <summary>
        /// Always throws; channels are obtained through GetOrCreateChannel, which also needs the
        /// requesting user.
        /// </summary>
        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a read-only wrapper over the repository's channel list.
        /// </summary>
        public IEnumerable<RealTimeCameraChannel> GetAllRealTimeCameraChannels()
        {
            return new ReadOnlyCollection<RealTimeCameraChannel>(_rtChannelDictionary.GetAllChannels());
        }

        readonly Gardalor.Config.ICommonConfigReader _providerOfCommonConfig;
        readonly CameraStreamsSource _cameraStreamsSource;
        /// <summary>
        /// Subscribes to ChannelReassigned so that a reassignment stops and removes channels
        /// through DeleteChannel.
        /// </summary>
        public RtChannelsProvider(Gardalor.Config.ICommonConfigReader commonConfigReader, CameraStreamsSource cameraStreamsSource)
        {
            _providerOfCommonConfig = commonConfigReader;
            _cameraStreamsSource = cameraStreamsSource;
            _rtChannelDictionary.ChannelReassigned += DeleteChannel;
        }

        /// <summary>
        /// Lookup and creation share one lock, so concurrent requests for the same user and channel
        /// get a single instance. When the channel is not in the config, the result is null and
        /// nothing is cached, so the next call tries again.
        /// </summary>
        internal RealTimeCameraChannel GetOrCreateChannel(Guid channelId, Gardalor.Config.User user)
        {
            lock (_lockObject)
            {
                var runtimeLogger = Log.GetLogger("RtChannel");

                RealTimeCameraChannel realTimeCameraChannel;
                if (_rtChannelDictionary.TryGetChannel(channelId, user, out realTimeCameraChannel))
                {
                    runtimeLogger.Write(string.Format("Received RTChannel for {0}, Id = {1}", user.Name, channelId));
                    return realTimeCameraChannel; 
                }

                realTimeCameraChannel = CreateRealTimeCameraChannel(channelId, user);
                if (realTimeCameraChannel != null)
                {
                    _rtChannelDictionary.AddChannel(user, realTimeCameraChannel);
                    runtimeLogger.Write(string.Format("Created RTChannel for {0}, Id = {1}", user.Name, channelId));
                }

                return realTimeCameraChannel;
            }
        }

        /// <summary>
        /// Stops events and frame reception on every instance of the channel, across all users,
        /// then removes them under the lock; GatewayService calls it when a channel's configuration
        /// changes.
        /// </summary>
        internal void StopChannel(Guid channelId)
        {
            foreach (var realTimeCameraChannel in _rtChannelDictionary.GetChannelsById(channelId))
            {
                realTimeCameraChannel.StopEventsProcessing();
                realTimeCameraChannel.FullStopReceivingFrames();
            }

            lock (_lockObject)
            {
                _rtChannelDictionary.RemoveChannel(channelId);
            }
        }

        /// <summary>
        /// Takes the same two steps as StopChannel, but selects channels by user id.
        /// </summary>
        private void StopChannelsForUser(Guid userId)
        {
            foreach (var realTimeCameraChannel in _rtChannelDictionary.GetChannelsForUser(userId))
            {
                realTimeCameraChannel.StopEventsProcessing();
                realTimeCameraChannel.FullStopReceivingFrames();
            }

            lock (_lockObject)
            {
                _rtChannelDictionary.RemoveChannelsForUser(userId);
            }
        }

        /// <summary>
        /// Returns null when the config has no entry for the id.
        /// </summary>
        private RealTimeCameraChannel CreateRealTimeCameraChannel(Guid channelId, Gardalor.Config.User requester)
        {
            var factory = new Gardalor.Config.ChannelsConfigReader(_providerOfCommonConfig);
            var channel = factory.FindChannelConfig(channelId);

            if (channel == null)
                return null;

            var secChannel = channel.ChDef;

            var authInfo = requester.GetAuthInfo();

            var proxyConnectionParameters = factory.ExtractProxyConnectionParameters(channelId);

            var multiServerConfigReader = new Gardalor.Config.MultiServerConfigReader(_providerOfCommonConfig);

            // The camera service is built from the server resolver, the multi-server config, the
            // proxy parameters, the substream settings and the requester's credentials.
            var result = new Gardalor.RealTimeFrameProviding.RealTimeCameraChannel(true, true)
            {
                CameraService = new CameraService(
                    factory.ServerForChannelResolver,
                    multiServerConfigReader,
                    proxyConnectionParameters,
                    secChannel.ExtractSubStreamParameters(),
                    authInfo),
                ChannelId = channelId,
                Name = secChannel.Name,
                ChDef = secChannel,

                EventReceiver = new ChannelEventReceiver(channelId, false),
                CommandProcessor = new ChannelCommandProcessor(authInfo, new ChannelsConfigReader(_providerOfCommonConfig)),
            };

            result.DisableStreamType(ChannelStreamTypes.ArchiveVideo); // Архив
            result.DisableStreamType(ChannelStreamTypes.ArchiveVideo); // Архив
            result.DisableStreamType(ChannelStreamTypes.ArchiveVideo); // Архив
            
            var eventReceiver = (ChannelEventReceiver)result.EventReceiver;
            // All event types are applied before the receiver starts, and Start is called only if
            // the receiver is not already active.
            eventReceiver.ApplyChannelEventTypes(ChannelEventTypes.All);
            if (!eventReceiver.Active)
                eventReceiver.Start();

            // Sound streams are disabled only when the channel has sound turned off.
            if (!secChannel.IsSoundOn)
            {
                result.DisableStreamType(ChannelStreamTypes.MainSound); //Звук
                result.DisableStreamType(ChannelStreamTypes.AlternativeSound); //Звук 
                result.DisableStreamType(ChannelStreamTypes.ArchiveSound); //Звук архива 
                result.DisableStreamType(ChannelStreamTypes.ArchiveSound); //Звук архива  
            }

            // The frames the channel receives from its server are measured for the streams' statistics.
            var cameraService = (CameraService)result.CameraService;
            // If the streams source is not a CameraStreamsSettingsProvider, no frame handler is
            // attached and the channel runs without statistics.
            var statistics = _cameraStreamsSource as CameraStreamsSettingsProvider;
            if (statistics != null)
                cameraService.FrameReceived += (streamType, frame) => statistics.FrameReceived(channelId, streamType, frame);
            // Only the main video stream is started here.
            result.StartReceivingFrames(ChannelStreamTypes.MainVideo);

            return result;
        }

        /// <summary>
        /// Handler for ChannelReassigned; the event's channel id is passed on as the user id to
        /// StopChannelsForUser.
        /// </summary>
        private void DeleteChannel(object sender, ChannelIdEventArgs e)
        {
            StopChannelsForUser(e.ChannelId);
        }
    }
}
