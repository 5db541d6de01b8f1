/*
 * Serves the authenticated "mobile" request by parsing query parameters, choosing a camera stream
 * and a gateway resolution, and writing live or archived frames to the client as a chunked
 * multipart response of JPEG images and optional audio parts. Live requests share encoders through
 * a static per-channel table and subscribe this request's output queue to them. Archive requests
 * own an ArchiveStreamClient that feeds a private RotatingFramePipeline. ProcessRequest runs
 * ParseParameters, StartStreaming, a dequeue-and-write loop and, in a finally block,
 * ReleaseResources. Source sizes are cached per channel so the first real frame can correct the
 * guessed resolution, and encoders left without subscribers are switched off after a delay so a
 * returning client can reuse them.
 */
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.IpDevices;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Statistics;
using Frames2;
using CameraStreamsStatistics;
using Imaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace CameraStreamsStatistics
{
    [RawRequestProcessorRegInfo(RequestName = "mobile", NeedAuth = true, NeedLicense = false,
      RequestProcessorType = typeof(MobileStreamRequestProcessor))]
    class MobileStreamRequestProcessor : LoadBalancingHandler
    {
        private readonly FrameSourceFactory frameSourceFactory;
        private readonly IArchiveProvider archiveProvider;
        private readonly RtChannelsProvider channelsProvider;
        private readonly CameraSource cameraSource;
        private readonly CameraStreamsSource cameraStreamsSource;
        /// <summary>
        /// Chosen in ParseParameters from the cached source size. It can be replaced later by
        /// UpdateResolution or UpdateArchiveResolution once the real source size is known.
        /// </summary>
        private GatewayResolution resolution;
        /// <summary>
        /// Resolution type plus stream type, used as the key into the per-channel encoder table.
        /// ReleaseResources detaches only when it is non-null, which means parsing got far enough
        /// to set it.
        /// </summary>
        private ResolutionStreamKey streamKey;
        /// <summary>
        /// Archive-only pipeline that takes video frames from OnArchiveFrame and publishes encoded
        /// frames into outputQueue.
        /// </summary>
        private RotatingFramePipeline archivePipeline;
        private IArchiveStreamClient archiveClient;
        private Gardalor.Config.VideoStreamFormats streamFormat;
        private FrameEncodingFormats soundFormat;
        /// <summary>
        /// Shared by all requests: channel id maps to resolution/stream key, which maps to a live
        /// encoder. Every access is made under lock(encoders), and the same lock also guards
        /// pendingSwitchOffs.
        /// </summary>
        private static readonly Dictionary<Guid, Dictionary<ResolutionStreamKey, FrameStreamEncoder>> encoders = new Dictionary<Guid, Dictionary<ResolutionStreamKey, FrameStreamEncoder>>();
        private bool fullScreen;
        /// <summary>
        /// Shared cache of the last known source width and height per channel, guarded by its own
        /// lock. ParseParameters seeds it with 240x180 when no entry exists yet.
        /// </summary>
        private static readonly Dictionary<Guid, Tuple<int, int>> sourceSizes = new Dictionary<Guid, Tuple<int, int>>();
        /// <summary>
        /// Set when the archive reports its end. The streaming loop then finishes once both queues
        /// have drained.
        /// </summary>
        private bool archiveEnded;
        /// <summary>
        /// Delayed disposals for encoders whose last subscriber left. An entry is removed when the
        /// encoder is reused by GetOrCreateEncoder or when SwitchOffEncoder runs.
        /// </summary>
        private static readonly Dictionary<FrameStreamEncoder, DelayedAction> pendingSwitchOffs =
            new Dictionary<FrameStreamEncoder, DelayedAction>();
        private readonly IFrameConverter frameConverter;
        private readonly ICameraStreamSettingsProvider streamSettingsProvider;
        private bool withContentType;
        /// <summary>
        /// Single queue this request reads from. Encoders, the archive pipeline and sound sources
        /// all enqueue into it, and the loop in ProcessRequest dequeues from it.
        /// </summary>
        private DependentFrameQueue outputQueue = new DependentFrameQueue(300, 20);
        /// <summary>
        /// Stays true until UpdateResolution succeeds on a dequeued frame, so the resolution check
        /// is repeated on each frame until the source size is known.
        /// </summary>
        private volatile bool firstFrame = true;

        public MobileStreamRequestProcessor(
          RequestContext context,
          IAuthorizator authorizator,
          FrameSourceFactory frameSourceFactory,
          IArchiveProvider archiveProvider,
          IChannelsConfigReader channelsConfig,
          RtChannelsProvider channelsProvider,
          CameraSource cameraSource,
          ICommonConfigReader commonConfig,
          Gardalor.ConfigProviding.ISingleServerConfigReader serverConfig,
          ServerUrlMonitor serverUrlMonitor,
          CameraStreamsSource cameraStreamsSource)
          : base(context, authorizator, channelsConfig, cameraSource, commonConfig, serverConfig, serverUrlMonitor)
        {
            this.frameSourceFactory = frameSourceFactory;
            this.archiveProvider = archiveProvider;
            this.channelsProvider = channelsProvider;
            this.cameraSource = cameraSource;
            this.cameraStreamsSource = cameraStreamsSource;
            // This converter is used only for sound in CreateChunk and is disposed in
            // ReleaseResources.
            frameConverter = frameSourceFactory.CreateFrameConverter();
            streamSettingsProvider = new CameraStreamSettingsProvider(channelsConfig);
        }

        protected override void AfterConstruct()
        {
            // Chunked sending is enabled because the response is an open-ended stream of parts
            // whose total length is not known.
            GetResponse().SetSendChunked(true);

            if (GetParameters().ContainsKey("withcontenttype"))
            {
                try
                {
                    // A value that is not a valid bool is logged and leaves withContentType false,
                    // so the plain multipart format stays in use.
                    withContentType = bool.Parse(GetParameters()["withcontenttype"]);
                }
                catch
                {
                    Log.Warning(
                      "Parsing \"withcontenttype\" parameter is failed");
                }
            }

            if (withContentType)
            {
                GetResponse().SetResponseFormat(ResponseFormats.MultipartWithContentType);
            }

            // These headers, together with the fixed past Expires value, stop clients and proxies
            // from caching the live stream.
            GetResponse().AddHeader("Cache-Control",
              "no-cache,no-store,max-age=0,must-revalidate");
            GetResponse().AddHeader("Pragma", "no-cache");
            GetResponse().AddHeader("Expires", "Sat, 26 Jul 1997 05:00:00 GMT");
        }

        protected void StartStreaming()
        {
            // Archive and live mode are chosen by IsArchive, which is set during ParseArchiveMode.
            if (IsArchive)
            {
                StartArchiveStreaming();
            }
            else
            {
                StartRealTimeStreaming();
            }
        }

        private void StartArchiveStreaming()
        {
            archiveClient = new ArchiveStreamClient(archiveProvider, GetChannelId(), GetUser(), null, false);
            archiveClient.SetFrameHandler(OnArchiveFrameReceived);
            // Playback direction, speed and start time come from ParseSpeedAndTime. The seventh
            // argument is true for reverse playback or for speeds of 2.0 and above, for example
            // true at speed 4 and false at speed 1 forward.
            archiveClient.Start(IsForward, PlaybackSpeed, true, CanPlaySound(), ResponseFormats.Jpeg, StartTime, !IsForward || PlaybackSpeed >= 2.0, false, false, default(SearchTypes));
            // Builds the first pipeline from the resolution chosen in ParseParameters.
            // OnArchiveFrame enqueues into whichever pipeline the field holds at that moment.
            RecreateArchivePipeline();
        }

        private void StartRealTimeStreaming()
        {
            // The queue limit is derived from PTZ capability and ChannelNumber, which
            // ParseParameters fills from the "fps" parameter.
            outputQueue.MaxSize = (FrameStreamEncoder.ComputeMaxQueueSize(
              ChannelSettings.IsPTZ, ChannelNumber, 1));
            AttachEncoder();
            // Live sound goes straight into outputQueue from the channel's MainSound stream,
            // bypassing the encoder. It is skipped for one-frame requests.
            if (CanPlaySound() && !IsUseOneFrame)
            {
                channelsProvider.GetOrCreateChannel(GetChannelId(), GetUser())
                  .AttachFrameQueue(ChannelStreamTypes.MainSound,
                  requestId, outputQueue);
            }
        }

        private void AttachEncoder()
        {
            // The table is created lazily per channel under the shared lock, so concurrent
            // requests for one channel see a single inner dictionary.
            lock (encoders)
            {
                if (!encoders.TryGetValue(GetChannelId(),
                        out Dictionary<ResolutionStreamKey, FrameStreamEncoder> dictionary))
                {
                    dictionary = new Dictionary<ResolutionStreamKey,
                      FrameStreamEncoder>();
                    encoders.Add(GetChannelId(), dictionary);
                }
                GetOrCreateEncoder(dictionary);
            }
        }

        /// <summary>
        /// Must be called while lock(encoders) is held. It reuses the encoder registered under
        /// streamKey or creates one, then subscribes outputQueue to it and returns it.
        /// </summary>
        private FrameStreamEncoder GetOrCreateEncoder(
          Dictionary<ResolutionStreamKey, FrameStreamEncoder> channelEncoders)
        {
            bool isOriginal = resolution.Type == ResolutionTypes.Original;
            if (!channelEncoders.TryGetValue(streamKey, out FrameStreamEncoder encoder))
            {
                var channel = channelsProvider.GetOrCreateChannel(GetChannelId(), GetUser());
                // The encoder is built from the requested width, height and fps limit. Full-screen
                // requests force P-frames on, and Original resolution is passed as a flag.
                encoder = new RealTimeCameraStreamSource(frameSourceFactory, channel, streamSettingsProvider, cameraStreamsSource,
                  resolution.Width, resolution.Height, resolution.FpsLimit,
                  resolution.UsePFrames || fullScreen, isOriginal, Rotation,
                  streamKey.StreamType, ChannelSettings.IsPTZ);
                channelEncoders[streamKey] = encoder;
            }
            else
            {
                // An existing encoder may be waiting for a delayed switch-off after its last
                // subscriber left. Cancelling and removing that entry keeps it alive for this
                // request, and it also makes a later SwitchOffEncoder call return early.
                DelayedAction switchOff;
                if (pendingSwitchOffs.ContainsKey(encoder))
                {
                    switchOff = pendingSwitchOffs[encoder];
                    pendingSwitchOffs.Remove(encoder);
                    switchOff?.Cancel();
                }
            }
            // Any encoder that is not low latency, whether reused or just created, is disposed and
            // replaced under the same key before the subscription.
            if (!encoder.IsLowLatency)
            {
                encoder.Dispose();
                var channel = channelsProvider.GetOrCreateChannel(GetChannelId(), GetUser());
                encoder = new RealTimeCameraStreamSource(frameSourceFactory, channel, streamSettingsProvider, cameraStreamsSource,
                  resolution.Width, resolution.Height,
                  resolution.FpsLimit, resolution.UsePFrames || fullScreen, isOriginal, Rotation,
                  streamKey.StreamType, ChannelSettings.IsPTZ);
                channelEncoders[streamKey] = encoder;
            }
            // Subscription is what makes frames flow into outputQueue. DetachEncoder undoes it by
            // requestId.
            encoder.Subscribe(requestId, outputQueue, ChannelNumber, fullScreen);
            return encoder;
        }

        private void OnArchiveFrame(ArchiveFrameMessage message)
        {
            try
            {
                // The end marker sets archiveEnded. The streaming loop reads this flag once it
                // finds no frame and both queues are empty.
                if (message.ArchiveEnd != null)
                {
                    archiveEnded = true;
                    if (message.Frame != null)
                    {
                        archivePipeline.FrameQueue().Enqueue(message.Frame.GetCopy());
                    }
                }
                if (message.Frame != null)
                {
                    // Video frames go through the pipeline for resizing and encoding, while sound
                    // frames go directly to outputQueue. Copies are enqueued so the queues hold
                    // their own frame references.
                    if (message.Frame.FrameWrapper.IsVideoFrame())
                    {
                        archivePipeline.FrameQueue().Enqueue(message.Frame.GetCopy());
                    }
                    else if (message.Frame.FrameWrapper.IsSoundFrame())
                    {
                        outputQueue.Enqueue(message.Frame.GetCopy());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error in recieving frames from archive");
            }
        }

        /// <summary>
        /// Returns true once the source size is known and the resolution has been reconciled with
        /// it. A false result leaves firstFrame set, so ProcessRequest tries again on the next
        /// frame.
        /// </summary>
        private bool UpdateResolution()
        {
            if (IsArchive)
            {
                return UpdateArchiveResolution();
            }

            Tuple<int, int> value;
            lock (sourceSizes)
            {
                if (!sourceSizes.TryGetValue(GetChannelId(), out value))
                {
                    // No cached size for the channel yet, so there is nothing to compare against.
                    return false;
                }
            }
            FrameStreamEncoder encoder = null;
            FrameStreamEncoder newEncoder = null;
            ResolutionStreamKey oldKey = null;

            lock (encoders)
            {
                if (encoders.TryGetValue(GetChannelId(),
                        out Dictionary<ResolutionStreamKey, FrameStreamEncoder> channelEncoders))
                {
                    if (!channelEncoders.TryGetValue(streamKey, out encoder))
                    {
                        return false;
                    }
                    // A zero width or height means the encoder has not yet seen a source frame.
                    if (encoder.SourceWidth * encoder.SourceHeight == 0)
                    {
                        return false;
                    }
                    // When the cache already matches the source, the resolution chosen at parse
                    // time is correct and nothing changes.
                    if (encoder.SourceWidth == value.Item1
                      && encoder.SourceHeight == value.Item2)
                    {
                        return true;
                    }

                    // Example: the cache holds the seeded 240x180 and the encoder reports
                    // 1920x1080. The cache becomes 1920x1080, and the nearest gateway resolution
                    // is recomputed from it.
                    Tuple<int, int> size = new Tuple<int, int>(encoder.SourceWidth, encoder.SourceHeight);
                    lock (sourceSizes)
                    {
                        sourceSizes[GetChannelId()] = size;
                    }
                    oldKey = new ResolutionStreamKey(streamKey.Resolution, streamKey.StreamType);
                    resolution = GatewayHelpers.GetNearestGatewayResolution(ResolutionX,
                      QualityLevel, size.Item1, size.Item2, fullScreen, streamFormat);
                    // A different resolution type needs a different encoder key, so this request
                    // subscribes to the encoder under the new key. The old key is kept in oldKey
                    // for removal below.
                    if (streamKey.Resolution != resolution.Type)
                    {
                        streamKey = new ResolutionStreamKey(resolution.Type, streamKey.StreamType);
                        newEncoder = GetOrCreateEncoder(channelEncoders);
                    }
                    // For Original resolution the encoder output size is pinned to the source
                    // size.
                    if (resolution.Type == ResolutionTypes.Original)
                    {
                        encoder.SetTargetWidth(encoder.SourceWidth);
                        encoder.SetTargetHeight(encoder.SourceHeight);
                    }
                }
                if (newEncoder != null)
                {
                    // The old key is removed while the lock is still held. The outer entry is
                    // dropped if the channel has no encoders left.
                    channelEncoders.Remove(oldKey);
                    if (channelEncoders.Count == 0)
                    {
                        encoders.Remove(GetChannelId());
                    }
                }
            }
            if (newEncoder != null)
            {
                var channel = channelsProvider.GetOrCreateChannel(GetChannelId(), GetUser());
                // Detaching from the channel and disposing happen outside the lock, after the old
                // encoder has already left the shared table.
                channel?.FullDetachFrameQueue(encoder.InstanceId());
                encoder.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Archive counterpart of UpdateResolution. It always refreshes the cached size from the
        /// pipeline once the pipeline knows its source, and it returns false until then.
        /// </summary>
        private bool UpdateArchiveResolution()
        {
            if (archivePipeline.SourceWidth * archivePipeline.SourceHeight == 0)
            {
                return false;
            }
            Tuple<int, int> size = new Tuple<int, int>(archivePipeline.SourceWidth, archivePipeline.SourceHeight);
            lock (sourceSizes)
            {
                sourceSizes[GetChannelId()] = size;
            }
            ResolutionTypes previousType = resolution.Type;
            resolution = GatewayHelpers.GetNearestGatewayResolution(ResolutionX, QualityLevel,
              size.Item1, size.Item2, fullScreen, streamFormat);
            streamKey = new ResolutionStreamKey(resolution.Type, streamKey.StreamType);
            // The pipeline is rebuilt only when the resolution type changes. Otherwise the
            // existing one keeps running.
            if (resolution.Type != previousType)
            {
                RecreateArchivePipeline();
            }
            if (resolution.Type == ResolutionTypes.Original)
            {
                archivePipeline.SetTargetWidth(archivePipeline.SourceWidth);
                archivePipeline.SetTargetHeight(archivePipeline.SourceHeight);
            }
            return true;
        }

        private void RecreateArchivePipeline()
        {
            bool isOriginal = resolution.Type == ResolutionTypes.Original;
            // The new pipeline is subscribed before the old one is unsubscribed and disposed, so
            // outputQueue always has a producer during the swap.
            var pipeline = new RotatingFramePipeline(frameSourceFactory, resolution.Width, resolution.Height, resolution.FpsLimit, resolution.UsePFrames, isOriginal, Rotation, false);
            pipeline.Subscribe(requestId, outputQueue, ChannelNumber, fullScreen);
            if (archivePipeline != null)
            {
                archivePipeline.Unsubscribe(requestId);
                archivePipeline.Dispose();
            }
            archivePipeline = pipeline;
        }

        /// <summary>
        /// Called from the finally block of ProcessRequest. It undoes what StartStreaming set up
        /// and then disposes the output queue and the converter.
        /// </summary>
        protected void ReleaseResources()
        {
            if (IsArchive)
            {
                archiveClient?.Stop();
                archiveClient?.Dispose();
                archiveClient = null;
                archivePipeline?.Dispose();
                archivePipeline = null;
            }
            else
            {
                if (streamKey != null)
                {
                    // Live encoders are shared, so they are detached rather than disposed here.
                    // DetachEncoder decides whether and when disposal happens.
                    DetachEncoder(streamKey);
                }
                if (CanPlaySound())
                {
                    channelsProvider.GetOrCreateChannel(GetChannelId(), GetUser())
                      .DetachFrameQueue(ChannelStreamTypes.MainSound,
                      requestId);
                }
            }
            outputQueue.Dispose();
            outputQueue = null;
            frameConverter.Dispose();
        }

        /// <summary>
        /// Unsubscribes this request from the shared encoder under key. If this removed the last
        /// subscriber, the encoder is disposed at once when the request is stopped, or a delayed
        /// switch-off is scheduled otherwise.
        /// </summary>
        private void DetachEncoder(ResolutionStreamKey key)
        {
            FrameStreamEncoder encoderToDispose = null;
            lock (encoders)
            {
                if (!encoders.TryGetValue(GetChannelId(), out Dictionary<ResolutionStreamKey, FrameStreamEncoder> encodersForClient))
                {
                    return;
                }
                if (!encodersForClient.TryGetValue(key, out FrameStreamEncoder encoder))
                {
                    Console.WriteLine(DateTime.Now.ToLongTimeString() + "DO NOT FIND ENKODER !!!");
                    Log.Warning("DO NOT FIND ENKODER !!!");
                    return;
                }
                bool hadSubscribers = encoder.SubscriberCount() != 0;
                encoder.Unsubscribe(requestId);
                // Nothing more is done if the encoder already had no subscribers or still has
                // others after this request left.
                if (!hadSubscribers || encoder.SubscriberCount() != 0)
                {
                    return;
                }
                // IsStopped is set, for example, by a one-frame response, and in that case the
                // encoder is removed and disposed without waiting.
                if (IsStopped)
                {
                    encodersForClient.Remove(key);

                    if (encodersForClient.Count == 0)
                    {
                        encoders.Remove(GetChannelId());
                    }
                    encoderToDispose = encoder;
                }
                else if (!pendingSwitchOffs.ContainsKey(encoder))
                {
                    var switchOff = new DelayedAction("FrameEncoderSwitchOff", () =>
                        SwitchOffEncoder(key, ref encoder, encodersForClient));
                    pendingSwitchOffs.Add(encoder, switchOff);
                    switchOff.Start(30000);
                }
            }
            // Disposal runs outside the lock so the shared table is not held during channel
            // detaching.
            if (encoderToDispose != null)
            {
                var channel = channelsProvider.GetOrCreateChannel(GetChannelId(), GetUser());
                channel?.FullDetachFrameQueue(encoderToDispose.InstanceId());
                encoderToDispose.Dispose();
            }
        }
        /// <summary>
        /// Runs when the delayed action fires. Under the shared lock it confirms that the
        /// switch-off is still pending and that no subscriber has returned, then removes the
        /// encoder from the table and disposes it outside the lock.
        /// </summary>
        private void SwitchOffEncoder(ResolutionStreamKey key, ref FrameStreamEncoder encoder,
          Dictionary<ResolutionStreamKey, FrameStreamEncoder> encodersForClient)
        {
            try
            {
                lock (encoders)
                {
                    // A missing entry means GetOrCreateEncoder reused the encoder and cancelled
                    // this action.
                    if (!pendingSwitchOffs.ContainsKey(encoder) || encoder.SubscriberCount() != 0)
                    {
                        return;
                    }
                    pendingSwitchOffs.Remove(encoder);
                    encodersForClient.Remove(key);
                    if (encodersForClient.Count == 0)
                    {
                        encoders.Remove(GetChannelId());
                    }
                }
                var channel = channelsProvider.GetOrCreateChannel(GetChannelId(), GetUser());
                channel?.FullDetachFrameQueue(encoder.InstanceId());
                encoder.Dispose();
                encoder = null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, string.Empty);
            }
        }

        /// <summary>
        /// Returns false after an error or response has already been sent, in which case
        /// ProcessRequest returns without streaming. The order matters: authentication and channel
        /// checks come first, then mode, then parameters that depend on the mode.
        /// </summary>
        private bool ParseParameters()
        {
            if (!CheckAuthentication())
            {
                return false;
            }
            if (!CheckChannel())
            {
                return false;
            }
            ParseArchiveMode();
            if (IsArchive && !ParseSpeedAndTime())
            {
                return false;
            }
            if (GetParameters().ContainsKey("sound"))
            {
                // When "sound" is present the format defaults to G711U. Any "soundformat" value
                // outside pcm, g711u, g711a and aac leaves that default, and matching ignores
                // case.
                soundFormat = FrameEncodingFormats.G711U;
                if (GetParameters().ContainsKey("soundformat"))
                {
                    string text = GetParameters()["soundformat"];
                    if (text.ToLowerInvariant() == "pcm")
                    {
                        soundFormat = FrameEncodingFormats.PCM;
                    }
                    else if (text.ToLowerInvariant() == "g711u")
                    {
                        soundFormat = FrameEncodingFormats.G711U;
                    }
                    else if (text.ToLowerInvariant() == "g711a")
                    {
                        soundFormat = FrameEncodingFormats.G711A;
                    }
                    else if (text.ToLowerInvariant() == "aac")
                    {
                        soundFormat = FrameEncodingFormats.AAC;
                    }
                }
            }
            if (GetParameters().ContainsKey("fps"))
            {
                try
                {
                    // The "fps" value is stored into ChannelNumber, which later feeds the queue
                    // size and the encoder subscriptions.
                    ChannelNumber = int.Parse(GetParameters()["fps"]);
                }
                catch
                {
                    SendError("Parsing \"fps\" parameter is failed");
                    return false;
                }
            }
            if (GetParameters().ContainsKey("resolutionx"))
            {
                try
                {
                    ResolutionX = int.Parse(GetParameters()["resolutionx"]);
                }
                catch
                {
                    SendError("Parsing \"resolutionX\" parameter is failed");
                    return false;
                }
            }
            if (GetParameters().ContainsKey("resolutiony"))
            {
                try
                {
                    QualityLevel = int.Parse(GetParameters()["resolutiony"]);
                }
                catch
                {
                    SendError("Parsing \"resolutionY\" parameter is failed");
                    return false;
                }
            }
            if (GetParameters().ContainsKey("fullscreen"))
            {
                // Only the exact value "on" enables full screen, because the comparison is
                // case-sensitive.
                fullScreen = string.Compare(GetParameters()["fullscreen"], "on",
                  StringComparison.InvariantCulture) == 0;
            }
            List<StreamTypes> list = streamSettingsProvider.GetAllStreamTypesByRole(GetChannelId(),
              CameraStreamRole.MobileClient);
            StreamTypes? streamTypes = null;
            if (GetParameters().ContainsKey("streamtype"))
            {
                string text2 = GetParameters()["streamtype"];
                // The first mobile-role stream type other than NoStreamType is passed as the
                // fallback for parsing the requested stream type.
                StreamTypes typeToUse = list.FirstOrDefault(x => x != NoStreamType);
                streamTypes = GatewayHelpers.ParseStreamType(text2, typeToUse);
            }
            if (GetParameters().ContainsKey("oneframeonly"))
            {
                try
                {
                    IsUseOneFrame = bool.Parse(GetParameters()["oneframeonly"]);
                }
                catch
                {
                    SendError("Parsing \"OneFrameOnly\" parameter is failed");
                    return false;
                }
            }
            if (!ParseCommonParameters())
            {
                return false;
            }
            ApplyParameters();
            Tuple<int, int> tuple;
            lock (sourceSizes)
            {
                if (!sourceSizes.TryGetValue(GetChannelId(), out tuple))
                {
                    // The first request for a channel guesses 240x180. The real size replaces it
                    // after the first frame through UpdateResolution.
                    tuple = new Tuple<int, int>(240, 180);
                    sourceSizes[GetChannelId()] = tuple;
                }
            }
            bool num = streamTypes.HasValue;
            StreamTypes streamType;
            // Archive requests always use the archive-role stream. An explicit "streamtype" must
            // be one of the mobile-role types. Otherwise StreamSelector picks a stream for the
            // requested size.
            if (IsArchive)
            {
                streamType = streamSettingsProvider.GetAnyStreamTypeByRole(GetChannelId(),
                  CameraStreamRole.Archive);
            }
            else if (num)
            {
                if (!list.Contains(streamTypes.Value))
                {
                    // The rejection is sent with status 200 and a text message rather than as an
                    // HTTP error.
                    SendResponse(HttpStatusCode.OK, string.Format("Requeried stream type ({0}) hasn't mobile clients role",
                      streamTypes.Value));
                    return false;
                }
                streamType = streamTypes.Value;
            }
            else
            {
                FrameSize streamSizeProvider = new FrameSize(ResolutionX, QualityLevel);
                StreamSelector streamSelector = new StreamSelector(
                  GetChannelId(), streamSettingsProvider, cameraStreamsSource, list, streamSizeProvider);
                streamType = streamSelector.SelectStream();
            }
            CameraStreamSettings cameraStreamSettings = streamSettingsProvider.GetStreamSettings(GetChannelId(), streamType);
            Rotation = cameraStreamSettings.RotationMode;
            streamFormat = cameraStreamSettings.Parameters.StreamFormat;
            // The resolution is chosen from the requested ResolutionX and QualityLevel against the
            // cached source size and the stream format.
            resolution = GatewayHelpers.GetNearestGatewayResolution(ResolutionX, QualityLevel,
              tuple.Item1, tuple.Item2, fullScreen, streamFormat);
            streamKey = new ResolutionStreamKey(resolution.Type, streamType);
            ParseLocalRequest();
            return true;
        }

        public override void ProcessRequest()
        {
            try
            {
                // The request body is not used, so the input stream is closed before streaming
                // begins.
                GetRequest().GetInputStream().Close();
                if (!ParseParameters())
                {
                    return;
                }
                if (TryRedirectChannel())
                {
                    return;
                }
                if (!CheckGroupForLocalRequest())
                {
                    return;
                }
                StartStreaming();
                using (IResponseStream responseStream =
                  cameraSource.GetStreamFactory().CreateStream(
                  GetResponse().GetOutputStream(), IsLocalRequest ? 1 : 3, 0
                ))
                {
                    WaitHandle waitHandle = outputQueue.GetWaitHandle();
                    int num = 0;
                    // Each wait has a limit of 1500 ms. Ten waits in a row with no signal end the
                    // stream, so after about 15 s of silence the response closes. Any frame resets
                    // the count.
                    while (!IsStopped)
                    {
                        if (!waitHandle.WaitOne(1500))
                        {
                            if (++num >= 10)
                            {
                                break;
                            }
                        }
                        // Dequeue still runs after a timed-out wait and may return null, which is
                        // handled below.
                        using (FrameRef frameRef = outputQueue.Dequeue())
                        {
                            if (firstFrame && frameRef != null && UpdateResolution())
                            {
                                firstFrame = false;
                            }
                            if (frameRef != null)
                            {
                                num = 0;
                                using (EventStreamChunk chunk
                                  = CreateChunk(frameRef))
                                {
                                    if (IsUseOneFrame)
                                    {
                                        // IsStopped is set before the write so that
                                        // ReleaseResources takes the immediate-disposal path in
                                        // DetachEncoder.
                                        IsStopped = true;
                                        responseStream.Write(chunk.GetBuffer(),
                                          chunk.GetOffset(), chunk.GetCount(), false);
                                        break;
                                    }
                                    else if (!responseStream.Write(
                                      chunk.GetBuffer(),
                                      chunk.GetOffset(),
                                      chunk.GetCount(), false))
                                    {
                                        break;
                                    }
                                }
                            }
                            else if (archiveEnded && !archivePipeline.FrameQueue().HasData
                              && !outputQueue.HasData)
                            {
                                byte[] array = CreateTextPart("End of archive");
                                responseStream.Write(array, 0, array.Length, false);
                                break;
                            }

                        }
                    }
                }
            }
            catch (HttpListenerException _)
            {
                // Exceptions raised while the client disconnects are logged at info level. Other
                // exceptions are logged as errors, and ReleaseResources runs in every case.
                Log.Info("BeginWrite HttpListenerException.");

            }
            catch (NullReferenceException _)
            {
                Log.Info("BeginWrite NullReferenceException.");
            }
            catch (Exception ex2)
            {
                Log.Error(ex2.ToString());
            }
            finally
            {
                ReleaseResources();
            }
        }

        /// <summary>
        /// Builds one multipart part: a header from DateParser.BuildFrameHeader followed by the
        /// payload, both copied into a single buffer. For example, a 60-byte header and a 1000-byte
        /// payload give a 1060-byte buffer with the payload starting at offset 60.
        /// </summary>
        private EventStreamChunk CreateChunk(FrameRef frame)
        {
            EventStreamChunk chunk = frame.FrameWrapper.UndecodedRefData;
            if (frame.FrameWrapper.IsSoundFrame())
            {
                chunk = frameConverter.ConvertSound(frame, soundFormat);
                // When soundFormat is Undefined the header names the frame's own encoding, and
                // otherwise it names the requested format, both in upper case.
                string arg = (soundFormat == FrameEncodingFormats.Undefined) ?
                  frame.FrameWrapper.EncodingFormat.ToString().ToUpper() : soundFormat.ToString().ToUpper();
                byte[] array = DateParser.BuildFrameHeader("audio, " + arg,
                  chunk.GetCount(), frame.FrameWrapper.TimeStamp);
                byte[] array2 = new byte[array.Length + chunk.GetCount()];
                Buffer.BlockCopy(array, 0, array2, 0, array.Length);
                Buffer.BlockCopy(chunk.GetBuffer(), chunk.GetOffset(), array2,
                  array.Length, chunk.GetCount());
                return EventStreamChunkFactory.Create(array2);
            }
            // Anything that is not sound is labelled image/jpeg and sent as its undecoded data.
            byte[] array3 = DateParser.BuildFrameHeader("image/jpeg",
              chunk.GetCount(), frame.FrameWrapper.TimeStamp);
            byte[] array4 = new byte[array3.Length + chunk.GetCount()];
            Buffer.BlockCopy(array3, 0, array4, 0, array3.Length);
            Buffer.BlockCopy(chunk.GetBuffer(), chunk.GetOffset(),
              array4, array3.Length, chunk.GetCount());
            return EventStreamChunkFactory.Create(array4);
        }

        /// <summary>
        /// Adapter that matches the handler signature of ArchiveStreamClient. The channel id is not
        /// used because each client serves a single channel.
        /// </summary>
        private void OnArchiveFrameReceived(Guid channelId, ArchiveFrameMessage message)
        {
            OnArchiveFrame(message);
        }
    }
}
