using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using DeviceTypes;
using ServerCore;

namespace App.Archiving
{
    /// <summary>
    /// Keeps live camera channels by channel id, creating them on demand from the current common
    /// config and reconnecting channels whose server binding changes when the server config
    /// changes.
    /// </summary>
    public class RealTimeChannelController : IRtChannelsController, IRtChannelsProvider, IArchiveServerLocator
    {
        /// <summary>
        /// Config seen at the last server change; null until a config exists, and then the first
        /// change event only records it.
        /// </summary>
        private CommonConfig _lastConfig;
        private readonly CommonConfigManager _configReader;
        private readonly ChannelsConfigReader _channelsConfigReader;
        private readonly Dictionary<Guid, RealTimeCameraChannel> _channels;
        private readonly object _syncRoot = new object();

        public RealTimeChannelController(CommonConfigManager configReader)
        {
            _configReader = configReader;
            _channelsConfigReader = new ChannelsConfigReader(configReader);
            _configReader.ConfigOnServerChanged += OnConfigOnServerChanged;
            if (_configReader.ConfigExists)
            {
                _lastConfig = _configReader.GetCommonConfig();
            }
            _channels = new Dictionary<Guid, RealTimeCameraChannel>();
        }

        public event Action<Guid> RtChannelAdded;
        public event Action<Guid> RtChannelRemoving;
        public event Action<Guid> RtChannelRemoved;
        public event Action<Guid> RtChannelStoped;
        public event Action<Guid> RtChannelStarted;

        public bool IsRealTimeCameraChannelExist(Guid channelId)
        {
            lock (_syncRoot)
            {
                return _channels.ContainsKey(channelId);
            }
        }

        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId)
        {
            lock (_syncRoot)
            {
                if (!_channels.ContainsKey(channelId))
                {
                    // CreateChannel returns null when the config has no channel with this id;
                    // nothing is added or raised then, and callers get null.
                    var channel = CreateChannel(channelId);
                    if (channel == default(RealTimeCameraChannel))
                    {
                        return null;
                    }
                    _channels.Add(channelId, channel);
                    // Raised while the lock is held, so handlers run inside the lock.
                    RtChannelAdded?.Invoke(channelId);
                }
                return _channels[channelId];
            }
        }

        public IEnumerable<RealTimeCameraChannel> GetAllRealTimeCameraChannels()
        {
            // Reads the dictionary under the lock; the list copy is a snapshot taken at
            // the call.
            lock (_syncRoot)
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<RealTimeCameraChannel>(_channels.Values.ToList());
            }
        }

        public void RemoveAllRtChannels()
        {
            // Removing events are raised before any channel is disposed and outside the lock, so
            // handlers can still use the channels.
            RaiseRemovingForAllChannels();
            var removedIds = new List<Guid>();
            lock (_syncRoot)
            {
                foreach (var pair in _channels)
                {
                    try
                    {
                        // A failing Dispose is logged and the loop goes on, so every channel is
                        // still cleared and reported as removed.
                        pair.Value.Dispose();
                    }
                    catch (Exception ex)
                    {
                        ServerRequestHelpers.Logger.LogException(ex, "RTCC->Dispose in BeforeClientClosed");
                    }

                    removedIds.Add(pair.Key);
                }

                _channels.Clear();
            }

            // Removed events are raised after the lock is released.
            foreach (var removedId in removedIds)
            {
                RtChannelRemoved?.Invoke(removedId);
            }
        }

        public void RemoveRtChannel(Guid channelId)
        {
            // Raised before the existence check, so handlers also see Removing for an id that then
            // throws.
            RtChannelRemoving?.Invoke(channelId);
            lock (_syncRoot)
            {
                if (!_channels.ContainsKey(channelId))
                {
                    throw new GardalorException($"Attempt to remove the real-time channel existing on the client with an identifier {channelId}.");
                }

                var channel = _channels[channelId];
                _channels.Remove(channelId);
                try
                {
                    channel.Dispose();
                }
                catch (Exception ex)
                {
                    ServerRequestHelpers.Logger.LogException(ex, "RTCC->Dispose in BeforeClientClosed");
                }
            }

            RtChannelRemoved?.Invoke(channelId);
        }

        public void AddRtChannel(Guid channelId)
        {
            lock (_syncRoot)
            {
                if (_channels.ContainsKey(channelId))
                    throw new GardalorException($"Attempt to add real-time channel to client {channelId} which already exists.");
                var channel = CreateChannel(channelId);
                // An id missing from the config is ignored silently: no exception and no Added
                // event.
                if (channel == default(RealTimeCameraChannel)) return;
                _channels.Add(channelId, channel);
            }

            RtChannelAdded?.Invoke(channelId);
        }

        public void StartRtChannel(Guid channelId)
        {
            lock (_syncRoot)
            {
                if (!_channels.ContainsKey(channelId))
                {
                    throw new GardalorException($"Attempt to run real-time channel on the cline {channelId} which does not exist.");
                }
            }

            // Only checks the channel exists; starting is left to event handlers.
            RtChannelStarted?.Invoke(channelId);
        }

        public void StopRtChannel(Guid channelId)
        {
            try
            {
                // Stopping removes and disposes the channel, so a later start needs AddRtChannel
                // first.
                RemoveRtChannel(channelId);
            }
            catch (GardalorException ex)
            {
                throw new GardalorException($"Error trying to stop the real-time channel {channelId} On the client.", ex);
            }

            RtChannelStoped?.Invoke(channelId);
        }

        /// <summary>
        /// Builds a channel from its config entry and disables stream types the user group, sound
        /// setting, stream format or motion detection setting do not allow.
        /// </summary>
        private RealTimeCameraChannel CreateChannel(Guid channelId)
        {
            var channelDef = _configReader.GetCommonConfig().ChannelsConfig.GetChannel(channelId);
            if (channelDef == null)
            {
                return null;
            }
            var channel = new RealTimeCameraChannel(channelDef.IsProxyEnabled, true);
            var eventReceiver = new ChannelEventReceiver(channelId, true);
            channel.EventReceiver = eventReceiver;
            var generalParamsReader = new GeneralConfigParamsReader(_configReader);
            var multiServerReader = new MultiServerConfigReader(_configReader);
            var cameraService = CreateCameraService(channelDef, _channelsConfigReader, channel, generalParamsReader, multiServerReader);
            var commandProcessor = CreateCommandProcessor(channelDef, eventReceiver, cameraService);
            channel.CommandProcessor = commandProcessor;
            channel.CameraService = cameraService;
            channel.ChannelId = channelId;
            channel.Name = channelDef.Name;
            channel.ChDef = channelDef;
            channel.DisableAutoStart(ChannelStreamTypes.MotionDetection);
            channel.DisableAutoStart(ChannelStreamTypes.MainSound);
            channel.DisableStreamType(ChannelStreamTypes.IO);
            // When the current user's group cannot receive the main stream, video and JPEG
            // thumbnails are both disabled and kept from auto-starting.
            if (AppServices.AppSession.GetCurrentUser() != null && AppServices.AppSession.GetCurrentUser().Group != null &&
                !AppServices.AppSession.GetCurrentUser().Group.CanReceiveMainStream)
            {
                channel.DisableStreamType(ChannelStreamTypes.MainVideo);
                channel.DisableAutoStart(ChannelStreamTypes.MainVideo);
                channel.DisableStreamType(ChannelStreamTypes.JpegThumbnail);
                channel.DisableAutoStart(ChannelStreamTypes.JpegThumbnail);
            }
            // Each stream type has its own sound stream; sound is disabled when sound is off for
            // the channel or when the format known for the device type lacks that sound stream.
            foreach (StreamTypes streamType in Enum.GetValues(typeof(StreamTypes)))
            {
                ChannelStreamTypes soundStreamType = streamType.ToSoundChannelStreamType();
                if (!channelDef.IsSoundOn)
                {
                    channel.DisableStreamType(soundStreamType);
                }
                else
                {
                    var streamSettings = channelDef.StreamsSettings[streamType];
                    CameraStreamSettings settings = streamSettings;
                    ChannelInfo channelInfo;
                    // An unknown stream format leaves sound enabled.
                    if (AppServices.ApplicationContext.GetInstance().StreamFormatsByDeviceType[channelDef.DevTypeId].TryGetValue(settings.Parameters.StreamFormat, out channelInfo) &&
                        (channelInfo.Capabilities.SupportedStreamTypes & soundStreamType) == 0)
                    {
                        channel.DisableStreamType(soundStreamType);
                    }
                }
            }

            if (!channelDef.IsCamMDEnabled)
            {
                channel.DisableStreamType(ChannelStreamTypes.MotionDetection);
            }
            return channel;
        }
        
        /// <summary>
        /// Proxy channels get a multicast or proxy service built from server connection parameters;
        /// other channels get a service from the application context.
        /// </summary>
        private static ICameraService CreateCameraService(SecChannel channelDef, IChannelsConfigReader channelsConfigReader, RealTimeCameraChannel channel, IGeneralConfigParamsReader generalParamsReader,
            IMultiServerConfigReader multiServerReader)
        {
            Gardalor.Config.CameraStreams.ICameraStreamSettingsProvider settingsProvider = new Gardalor.Config.CameraStreams.CameraStreamSettingsProvider(channelsConfigReader);
            ICameraService cameraService;
            if (channelDef.IsProxyEnabled)
            {
                var multicastEnabled = channelDef.MulticastEnabled;
                ConnectionParameters connectionParameters = channelsConfigReader.ExtractProxyConnectionParameters(channelDef.Id);
                if (multicastEnabled)
                {
#if GARDALOR_MULTICAST // held out: the multicast transport under MulticastSubstreamRouter is in no part
                    cameraService = new MulticastSubstreamRouter(channelsConfigReader.ServerForChannelResolver, multiServerReader, settingsProvider, connectionParameters, channelDef.ExtractSubStreamParameters());
                    channel.IsMulticast = true;
#else
                    throw new NotSupportedException("Multicast streams are not received by this client (channel " + channelDef.Name + ")");
#endif
                }
                else
                {
                    cameraService = new AppServices.ProxyCameraService(channelsConfigReader.ServerForChannelResolver, multiServerReader, connectionParameters, channelDef.ExtractSubStreamParameters());
                }
            }
            else
            {
                cameraService = AppServices.ApplicationContext.GetInstance().CreateCameraService(channelDef);
            }

            return cameraService;
        }

        private void OnConfigOnServerChanged()
        {
            // The first change after start without a config only stores it, as there is nothing to
            // compare against.
            if (_lastConfig == null)
            {
                _lastConfig = _configReader.GetCommonConfig();
                return;
            }

            var newConfig = _configReader.GetCommonConfig();
            Dictionary<Guid, SecServer> movedChannels = GetChannelsWithChangedServer(_lastConfig, newConfig);
            // Server sets are updated before moved channels reconnect.
            RemoveDeletedServers(_lastConfig, newConfig);
            AddNewServers(_lastConfig, newConfig);


            foreach (Guid channelId in movedChannels.Keys)
            {
                // A moved channel is restarted both for frames and for events;
                // GetRealTimeCameraChannel creates the channel if it is not open yet.
                GetRealTimeCameraChannel(channelId).FullStopReceivingFrames();
                GetRealTimeCameraChannel(channelId).FullStartReceivingFrames();
                ((EventReceiver)GetRealTimeCameraChannel(channelId).EventReceiver).Stop();
                ((EventReceiver)GetRealTimeCameraChannel(channelId).EventReceiver).Start();
                InfoChannel.GetInstanceByChannel(channelId).ReportConnected();
            }

            // Stored last, so the next change is compared against this config.
            _lastConfig = newConfig;
        }

        private static Dictionary<Guid, SecServer> GetChannelsWithChangedServer(CommonConfig oldConfig, CommonConfig newConfig)
        {
            var result = new Dictionary<Guid, SecServer>();
            foreach (var channelDef in oldConfig.ChannelsConfig.SecChannels)
            {
                // Channels are looked up by the ids from the old config; a channel missing from
                // the new config is skipped.
                if (newConfig.ChannelsConfig.GetChannel(channelDef.Id) == null)
                {
                    continue;
                }
                if (oldConfig.ChannelsBindings[channelDef.Id].ServerId != newConfig.ChannelsBindings[channelDef.Id].ServerId)
                {
                    result.Add(channelDef.Id, newConfig.GetServer(newConfig.ChannelsBindings[channelDef.Id].ServerId));
                }
            }

            return result;
        }

        private static void AddNewServers(CommonConfig oldConfig, CommonConfig newConfig)
        {
            foreach (var server in newConfig.Servers)
            {
                if (oldConfig.GetServerOrNull(server.Id) == null)
                {
                    // Servers absent from the old config get an info channel using the current
                    // user's credentials.
                    InfoChannel.CreateInstanceForServer(server.Id, newConfig, AppServices.AppSession.GetCurrentUser().GetAuthInfo());
                }
            }
        }

        private static void RemoveDeletedServers(CommonConfig oldConfig, CommonConfig newConfig)
        {
            foreach (SecServer server in oldConfig.Servers)
            {
                if (newConfig.GetServer(server.Id) == null)
                {
                    InfoChannel.ScheduleSwitchOffForServer(server.Id);
                }
            }
        }

        /// <summary>
        /// Proxy channels get a server channel commander; others get a server command processor,
        /// with PTZ and IO controllers wired only when enabled in config.
        /// </summary>
        private CommandProcessor CreateCommandProcessor(SecChannel channelDef, ChannelEventReceiver eventReceiver, ICameraService cameraService)
        {
            CommandProcessor processor;
            if (channelDef.IsProxyEnabled)
            {
                processor = new ServerChannelCommander(AppServices.AppSession.GetCurrentUser().GetAuthInfo(), _channelsConfigReader.ServerForChannelResolver);
            }
            else
            {
                var serverProcessor = new ServerCommandProcessor(AppServices.AppSession.GetCurrentUser().GetAuthInfo(), _channelsConfigReader.ServerForChannelResolver);
                serverProcessor.IpDeviceCommandsService.SetEventReceiver(eventReceiver);
                processor = serverProcessor;

                if (channelDef.IsPTZ)
                {
                    processor.IpDeviceCommandsService.InitPtz(cameraService.CreatePTZController(), channelDef.PTZTours, channelDef.StreamsSettings);
                }

                if (channelDef.IsIOProcessingOn)
                {
                    processor.IpDeviceCommandsService.InitIo(cameraService.CreateAnalyticEventsService());
                }
            }

            return processor;
        }

        private void RaiseRemovingForAllChannels()
        {
            var channelIds = new List<Guid>();

            lock (_syncRoot)
            {
                if (_channels.Values.Any())
                {
                    channelIds.AddRange(_channels.Values.Select(channel => channel.ChannelId));
                }
            }

            foreach (Guid channelId in channelIds)
            {
                RtChannelRemoving?.Invoke(channelId);
            }
        }
    }
}
