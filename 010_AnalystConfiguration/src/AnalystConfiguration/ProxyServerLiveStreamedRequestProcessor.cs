/*
 * Streams live video or sound frames of one channel to a proxy client. Camera channels are kept in
 * a static dictionary keyed by channel id and shared by every instance, so the first request for a
 * channel builds it and later requests reuse it. _Initialize picks a frame queue by media kind,
 * hands it to the base class as queueReader and attaches it to the channel under this instance's
 * own id. _Release detaches it using the same stream type and id. Frames arrive through the
 * attached queue, so nothing is prepared per send.
 */
namespace AnalystConfiguration
{
    using Gardalor.ConfigProviding.Requests.Server.ArchiveInfo;
    using System;
    using FrameRef = Gardalor.RealTimeFrameProviding.FrameRef;
    using System.Collections.Generic;
    using Common;
    using CommonTools.DataQueue;
    using global::AppEnvironment;
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.ClientServer;
    using Gardalor.Config.ConfigProviding;
    using Gardalor.IpDevices;
    using Gardalor.RealTimeFrameProviding;

    internal class ProxyServerLiveStreamedRequestProcessor : StreamedRequestProcessor<ProxyServerStreamedRequest, FrameRef>
    {
        private readonly ClientConnection m_authService;
        private readonly IChannelsConfigReader m_configReader;
        /// <summary>
        /// This id is new for each processor instance, so several clients on the same channel and
        /// stream type attach separate queues. Attach and detach must both use this same key.
        /// </summary>
        private readonly Guid m_requestId = Guid.NewGuid();
        private readonly IMultiServerConfigReader m_serversConfigReader;

        /// <summary>
        /// Every read and write of this dictionary happens inside a lock on the dictionary itself.
        /// </summary>
        private static readonly Dictionary<Guid, RealTimeCameraChannel> s_realTimeChannels =
            new Dictionary<Guid, RealTimeCameraChannel>();

        private DataQueue<FrameRef> m_frameReceiver;

        /// <summary>
        /// The request is kept from _Initialize so that _Release can find the channel and the
        /// stream type to detach.
        /// </summary>
        private ProxyServerStreamedRequest m_serverSharpRequest;

        public ProxyServerLiveStreamedRequestProcessor(
            ClientConnection authService,
            IChannelsConfigReader channelsConfigReader,
            IMultiServerConfigReader serversConfigReader)
            : base()
        {
            MaxSentObjects = 2;
            m_authService = authService;
            m_configReader = channelsConfigReader;
            m_serversConfigReader = serversConfigReader;
        }

        public override string ToString()
        {
            return "ProxyServerLiveStreamedRequestProcessor";
        }

        /// <summary>
        /// Returns null when the channel definition is null, and throws ArgumentException when the
        /// sub-request is not a ProxyRequest. Proxy-enabled channels get a ProxyCameraService built
        /// from the proxy connection parameters, the sub-streams and the request's auth info. Other
        /// channels get their service from the event registry. Because the result is cached, the
        /// channel keeps the auth info of whichever request created it.
        /// </summary>
        private RealTimeCameraChannel CreateCameraChannel(
            IServerForChannelResolver serverForChannelResolver,
            SecChannel channel,
            ProxyServerStreamedRequest serverSharpRequest)
        {
            if (channel == null)
            {
                return null;
            }

            if (!(serverSharpRequest.SubRequest is ProxyRequest proxyRequest))
            {
                throw new ArgumentException("request.SubRequest");
            }

            AccessRules.ICameraService cameraService;
            if (channel.IsProxyEnabled)
            {
                ConnectionParameters parameters = m_configReader.ExtractProxyConnectionParameters(channel.Id);
                SubStreamParameters[] subStreams = channel.ExtractSubStreamParameters();
                cameraService =
                    new ProxyCameraService(serverForChannelResolver,
                                           m_serversConfigReader,
                                           parameters,
                                           subStreams,
                                           proxyRequest.AuthInfo);
            }
            else
            {
                cameraService = AnalystRegistry.GetEventRegistry().ConvertExternalChannel(channel);
            }

            RealTimeCameraChannel cameraChannel = new RealTimeCameraChannel(true, true)
            {
                                                            CameraService = cameraService,
                                                            ChannelId = channel.Id,
                                                            Name = channel.Name
                                                        };

            #region Обработка настроек канала

            // Отключить проигрывание запрошенных потоков, если необходимо:
            cameraChannel.DisableAutoStart(ChannelStreamTypes.ServerMotionDetector);
            cameraChannel.DisableAutoStart(ChannelStreamTypes.Motion);
            cameraChannel.DisableStreamType(ChannelStreamTypes.Summary);

            // Отключить проигрывание потоков звука, если в настройках канала выключен звук:
            if (!channel.IsSoundOn)
            {
                cameraChannel.DisableStreamType(ChannelStreamTypes.ExtendedHighQualitySound);
                cameraChannel.DisableStreamType(ChannelStreamTypes.ExtendedLowQualitySound);
                cameraChannel.DisableStreamType(ChannelStreamTypes.ArchiveMixedSound);
                cameraChannel.DisableStreamType(ChannelStreamTypes.ArchiveSoundSignal);
            }

            // When the channel's camera motion detection is off, the server motion detector stream
            // is removed entirely, not just kept from auto-starting.
            if (!channel.IsCamMDEnabled)
            {
                cameraChannel.DisableStreamType(ChannelStreamTypes.ServerMotionDetector);
            }

            // The disabling steps above never touch these four stream types, so they auto-start
            // for every channel whatever its sound and motion settings.
            cameraChannel.EnableAutoStart(ChannelStreamTypes.Archive);
            cameraChannel.EnableAutoStart(ChannelStreamTypes.Live);
            cameraChannel.EnableAutoStart(ChannelStreamTypes.ExtendedHighQualityVideo);
            cameraChannel.EnableAutoStart(ChannelStreamTypes.ExtendedLowQualityVideo);
            #endregion

            return cameraChannel;
        }

        /// <summary>
        /// A null result is not cached, so a later request for the same id tries to build the
        /// channel again. The lock is re-entrant, so calling this while _Initialize already holds
        /// it does not block.
        /// </summary>
        private RealTimeCameraChannel GetOrCreateCameraChannel(
            IServerForChannelResolver serverForChannelResolver,
            SecChannel channel,
            ProxyServerStreamedRequest serverSharpRequest)
        {
            lock (s_realTimeChannels)
            {
                if (!s_realTimeChannels.ContainsKey(channel.Id))
                {
                    RealTimeCameraChannel cameraChannel = CreateCameraChannel(serverForChannelResolver, channel, serverSharpRequest);
                    if (cameraChannel != null)
                    {
                        s_realTimeChannels.Add(channel.Id, cameraChannel);
                    }
                    else
                    {
                        return null;
                    }
                }

                return s_realTimeChannels[channel.Id];
            }
        }

        protected override void _Initialize(ProxyServerStreamedRequest request)
        {
            m_serverSharpRequest = request;

            if (!(request.SubRequest is ProxyRequest proxyRequest))
            {
                throw new ArgumentException("_request.SubRequest");
            }

            if (proxyRequest.IsVideo)
            {
                // Video and sound use different queue types. The same object serves as the base
                // class's queueReader and as the sink attached to the channel.
                m_frameReceiver = new DependentFrameQueue(3, 5000, false);
            }
            else
            {
                m_frameReceiver = new SoundQueue(24, 0, false);
            }

            queueReader = m_frameReceiver;

            lock (s_realTimeChannels)
            {
                RealTimeCameraChannel cameraChannel =
                    GetOrCreateCameraChannel(m_configReader.ServerForChannelResolver,
                                             m_configReader.FindChannelConfig(proxyRequest.ChannelId).ChDef,
                                             request);
                // When no channel is available, the queue is left unattached and initialization
                // ends without an error.
                if (cameraChannel == null)
                {
                    return;
                }

                if (proxyRequest.IsVideo)
                {
                    // Video and sound map the same StreamType through different conversions, so
                    // _Release must repeat the same choice to detach the right queue.
                    ChannelStreamTypes streamType = proxyRequest.StreamType.ToVideoChannelStreamType();
                    cameraChannel.AttachFrameQueue(streamType, m_requestId, m_frameReceiver);
                }
                else
                {
                    ChannelStreamTypes streamType = proxyRequest.StreamType.ToSoundChannelStreamType();
                    cameraChannel.AttachFrameQueue(streamType, m_requestId, m_frameReceiver);
                }
            }
        }

        /// <summary>
        /// This is empty because the camera channel fills the attached queue, rather than data
        /// being fetched for each send.
        /// </summary>
        protected override void _PrepareDataForSending(ProxyServerStreamedRequest request)
        {
        }

        /// <summary>
        /// The stream never reports completion on its own and keeps running until it is released.
        /// </summary>
        protected override bool _WorkDone => false;

        /// <summary>
        /// Detaches this instance's queue using the same stream-type mapping and request id as the
        /// attach. The channel itself stays in the shared dictionary so later requests can reuse
        /// it.
        /// </summary>
        protected override void _Release()
        {
            lock (s_realTimeChannels)
            {
                if (s_realTimeChannels.ContainsKey(m_serverSharpRequest.ChannelId))
                {
                    RealTimeCameraChannel rtChannel = s_realTimeChannels[m_serverSharpRequest.ChannelId];
                    if (rtChannel != null)
                    {
                        if (!(m_serverSharpRequest.SubRequest is ProxyRequest proxyRequest))
                        {
                            throw new ArgumentException("_request.SubRequest");
                        }

                        if (proxyRequest.IsVideo)
                        {
                            ChannelStreamTypes streamType = proxyRequest.StreamType.ToVideoChannelStreamType();
                            rtChannel.DetachFrameQueue(streamType, m_requestId);
                        }
                        else
                        {
                            ChannelStreamTypes streamType = proxyRequest.StreamType.ToSoundChannelStreamType();
                            rtChannel.DetachFrameQueue(streamType, m_requestId);
                        }
                    }
                }
            }

            m_frameReceiver = null;
        }

        /// <summary>
        /// Delegates validation to the auth service, passing the client's connection data. The
        /// returned exception, if any, is the validation result.
        /// </summary>
        protected override Exception _ValidateRequestSafe(ProxyServerStreamedRequest request)
        {
            return m_authService.ValidateRequest(request, ClientData);
        }
    }
}
