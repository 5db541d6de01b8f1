/*
 * Serves plugin commands and proxies a camera's live and device-archive streams to clients.
 * PluginCommandRequestProcessor runs one deserialized command against each requested channel's
 * analytics session and writes the serialized results as length-prefixed pieces. Each streamed
 * processor overrides the same StreamedRequestProcessor hooks. _ValidateRequestSafe checks the
 * request, and _Initialize attaches queues to a RealTimeCameraChannel. _PrepareDataForSending or
 * callbacks fill the queue assigned to queueReader, _WorkDone reports when to stop, and _Release
 * detaches everything. ProxyRequestProcessor instances also share static maps keyed by
 * RequesterId, so a video and a sound request from the same requester can move the sound onto the
 * video stream.
 */
using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
  using System;
  using System.IO;
  using System.Collections.Generic;
  using Gardalor.ClientServer;
  using Gardalor;
  using System.Threading;
  using Gardalor.Config;
  using Gardalor.IpDevices.Storage.Archive;
  using Common;
  using ServerCore;
  using Gardalor.Util;
  using macroscop.archivechannel;
  using Gardalor.IpDevices;
  using Gardalor.RealTimeFrameProviding;
  using Gardalor.Frames.Video;
  using AppEnvironment;
  using ServerEventReceiver = Gardalor.RealTimeFrameProviding.ServerEventReceiver;

  [Obsolete("Leaving for compatibility!Use ExecutePlugIncommandRequestProcessor.November 2017.")]
  [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
  class PluginCommandRequestProcessor : RequestProcessor<PluginCommandRequest>
  {
    /// <summary>
    /// Largest piece written to the response: 8,388,608 bytes, which is 8 MiB.
    /// </summary>
    private const int PieceSizeInBytes = 8388608;

    private readonly RequestContext requestContext;
    private readonly AnalyticsSessionProvider sessionProvider;

    public PluginCommandRequestProcessor(RequestContext requestContext, AnalyticsSessionProvider sessionProvider)
    {
      this.requestContext = requestContext;
      this.sessionProvider = sessionProvider;
    }

    /// <summary>
    /// Copies the length header for count and the slice of data starting at offset into one buffer
    /// and writes it with a single Write call.
    /// </summary>
    void WritePiece(ResponseStream stream, byte[] data, int offset, int count)
    {
      var header = NetworkAddressHelper.GetLengthHeader(count);
      var buffer = new byte[header.Length + count];
      Buffer.BlockCopy(header, 0, buffer, 0, header.Length);
      Buffer.BlockCopy(data, offset, buffer, header.Length, count);
      stream.Write(buffer, 0, buffer.Length, false);
    }

    public override string ToString()
    {
      return "PluginCommandRequestProcessor";
    }

    protected override void ProcessRequestInternal(PluginCommandRequest request)
    {
      var command = request.Command;
      object pluginCommand;
      try
      {
        pluginCommand = StreamBuffers.BinarySerializer.nHAo3k2jt2j<object>(new MemoryStream(command.ObjectBytes));
      }
      catch (Exception ex)
      {
        // If the command bytes cannot be deserialized, the error is logged and the method returns
        // before any response stream is opened.
        LoggerFactory.LogError(ex, "gjktu8rtyfsgsklty");
        return;
      }

      // Keyed by channel id. A channel with no session gets null through the ?. chain, and a
      // channel whose command throws also gets null.
      var results = new Dictionary<Guid, object>();

      foreach (var channelId in command.ChannelIds)
      {
        try
        {
          var result = sessionProvider.FindSession(channelId, true, false, false)?.ProcessAnalystCommand(command.ClientId, command.PluginId, pluginCommand);
          results.Add(channelId, result);
        }
        catch (Exception ex)
        {
          results.Add(channelId, null);
          LoggerFactory.LogError(ex, "fuit78466e4treg");
        }
      }

      var resultBytes = SerializationHelper.Serialize(results);
      // The wrapper carries the piece count, rounded up by integer division. For example,
      // 20,000,000 result bytes give (20,000,000 + 8,388,607) / 8,388,608 = 3.
      var wrapperBytes = SerializationHelper.Serialize(new LargePayloadWrapper((resultBytes.Length + PieceSizeInBytes - 1) / PieceSizeInBytes));

      using (var stream = requestContext.GetConnection().CreateResponseStream(MethodResultType.OutputStream, 5, 0))
      {
        // The wrapper goes out first as its own piece, so the piece count precedes the data
        // pieces.
        WritePiece(stream, wrapperBytes, 0, wrapperBytes.Length);

        for (var offset = 0; offset < resultBytes.Length; offset += PieceSizeInBytes)
        {
          // Every piece is PieceSizeInBytes except the last, which takes the remainder: 8,388,608,
          // 8,388,608 and 3,222,784 bytes in the example above. With zero result bytes, nothing
          // follows the wrapper.
          WritePiece(stream, resultBytes, offset, offset + PieceSizeInBytes <= resultBytes.Length ? PieceSizeInBytes : resultBytes.Length - offset);
        }
      }
    }
  }

  /// <summary>
  /// Replays a channel's device archive through a RealTimeCameraChannel created for this request
  /// alone and forwards its MainSound frames and events. _WorkDone is always false, so this class
  /// never ends the stream itself.
  /// </summary>
  [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
  class ProxyDeviceArchiveFramesRequestProcessor : StreamedRequestProcessor<ProxyDeviceArchiveFramesRequest, object>
  {
    private readonly RequestContext2 requestValidator;
    private readonly IChannelsConfigReader channelsConfigReader;
    private readonly Guid queueId = Guid.NewGuid();
    private DependentFrameQueue frameQueue = new DependentFrameQueue(20, 20);
    /// <summary>
    /// Merges frames and events. The constructor assigns it to queueReader, so only objects moved
    /// here by _PrepareDataForSending reach that queue.
    /// </summary>
    private DataQueue<object> outputQueue = new DataQueue<object>(1024);
    private DataQueue<CoreEvent> eventQueue = new DataQueue<CoreEvent>(1024);
    private RealTimeCameraChannel cameraChannel;

    public override string ToString()
    {
      return "ProxyDeviceArchiveFramesRequestProcessor";
    }

    public ProxyDeviceArchiveFramesRequestProcessor(RequestContext2 requestValidator, IChannelsConfigReader channelsConfigReader)
    {
      this.requestValidator = requestValidator;
      this.channelsConfigReader = channelsConfigReader;
      MaxSentObjects = 2;
      queueReader = outputQueue;
    }

    protected override void _Initialize(ProxyDeviceArchiveFramesRequest request)
    {
      // Missing channel config or a config without ChDef ends initialization with a
      // NullReferenceException naming chDef.
      var chDef = channelsConfigReader.FindChannelConfig(request.ChannelId)?.ChDef;
      if (chDef == null)
      {
        throw new NullReferenceException(nameof(chDef));
      }

      // The channel, its camera service and its event receiver belong to this request and are
      // released in _Release.
      cameraChannel = new RealTimeCameraChannel(true, true)
      {
        ChannelId = chDef.Id,
        ChDef = chDef,
        CameraService = AnalyticsQueryCatalog.Instance.CreateCameraService(chDef),
        EventReceiver = new ServerEventReceiver(chDef.Id)
      };
      cameraChannel.StartEventsProcessing();
      // Playback starts at StartTime with the requested search mode, direction and speed before
      // the queues are attached and receiving begins.
      cameraChannel.CameraService.GetDeviceArchive().PlayFrom(request.StartTime, request.DvrSearchMode, request.Forward, request.Speed);
      cameraChannel.AttachFrameQueue(ChannelStreamTypes.MainSound, queueId, frameQueue);
      cameraChannel.AttachEventQueue(queueId, eventQueue);
      cameraChannel.StartReceivingFrames(ChannelStreamTypes.MainSound);
    }

    protected override void _PrepareDataForSending(ProxyDeviceArchiveFramesRequest request)
    {
      var framesReceived = false;

      // Only the first dequeue waits, up to 1000. The later calls take what is already queued, so
      // one call drains the frame queue.
      for (var frameRef = frameQueue.Dequeue(1000); frameRef != null; frameRef = frameQueue.Dequeue())
      {
        outputQueue.Enqueue(frameRef);
        framesReceived = true;
      }

      // When frames came, events are drained without waiting. Otherwise the call waits up to 1000
      // for an event, so an idle call waits on both queues in turn.
      var waitingTime = framesReceived ? 0 : 1000;

      for (var evt = eventQueue.Dequeue(waitingTime); evt != null; evt = eventQueue.Dequeue())
      {
        outputQueue.Enqueue(evt);
      }
    }

    protected override bool _WorkDone => false;

    protected override void _Release()
    {
      // Queues are detached before receiving, the camera service and event processing stop,
      // reversing _Initialize.
      if (cameraChannel != null)
      {
        cameraChannel.DetachEventQueue(queueId);
        cameraChannel.DetachFrameQueue(ChannelStreamTypes.MainSound, queueId);
        cameraChannel.StopReceivingFrames(ChannelStreamTypes.MainSound);
        cameraChannel.CameraService.ReleaseCameraService();
        cameraChannel.StopEventsProcessing();
        cameraChannel = null;
      }

      frameQueue.Clear();
      frameQueue = null;
      outputQueue.Clear();
      outputQueue = null;
      eventQueue.Clear();
      eventQueue = null;
    }

    protected override Exception _ValidateRequestSafe(ProxyDeviceArchiveFramesRequest request)
    {
      return requestValidator.ValidateChannelRequest(request, ClientData);
    }
  }

  /// <summary>
  /// Requests fragments between StartTime and EndTime from an existing real-time camera's device
  /// archive. Each callback batch becomes one sent object.
  /// </summary>
  [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
  class ProxyDeviceArchiveFragmentsRequestProcessor : StreamedRequestProcessor<ProxyDeviceArchiveFragmentsRequest, List<ArchiveFragment>>
  {
    private readonly RequestContext2 requestValidator;
    private readonly DataQueue<List<ArchiveFragment>> fragmentsQueue = new DataQueue<List<ArchiveFragment>>(64);
    private RealTimeCameraChannel cameraChannel;
    private bool fragmentsReceived;
    private CancellationTokenSource cancellationSource;

    public override string ToString()
    {
      return "ProxyDeviceArchiveFragmentsRequestProcessor";
    }

    public ProxyDeviceArchiveFragmentsRequestProcessor(RequestContext2 requestValidator)
    {
      this.requestValidator = requestValidator;
      MaxSentObjects = 2;
      queueReader = fragmentsQueue;
    }

    /// <summary>
    /// Callback passed to RequestFragments. It enqueues the batch and records that at least one
    /// batch arrived.
    /// </summary>
    public void OnFragmentsReceived(DateTime startTime, DateTime endTime, List<ArchiveFragment> fragments)
    {
      fragmentsQueue.Enqueue(fragments);
      fragmentsReceived = true;
    }

    protected override void _Initialize(ProxyDeviceArchiveFragmentsRequest request)
    {
      cameraChannel = ServerCoreAccessor.GetRealTimeCamera(request.ChannelId);

      if (cameraChannel != null)
      {
        // The returned CancellationTokenSource is kept for _Release. Without a real-time camera no
        // request is made, and fragmentsReceived stays false.
        cancellationSource = cameraChannel.CameraService.GetDeviceArchive().RequestFragments(request.StartTime, request.EndTime, OnFragmentsReceived);
      }
    }

    /// <summary>
    /// Data arrives only through OnFragmentsReceived, so nothing is prepared here.
    /// </summary>
    protected override void _PrepareDataForSending(ProxyDeviceArchiveFragmentsRequest request)
    {
    }

    /// <summary>
    /// After one batch is queued (count 1) this is false. Once the queue is read down to 0, it is
    /// true.
    /// </summary>
    protected override bool _WorkDone => fragmentsReceived && !(fragmentsQueue.Count > 0);

    protected override void _Release()
    {
      cameraChannel = null;
      cancellationSource?.Cancel();
      fragmentsQueue.Clear();
    }

    protected override Exception _ValidateRequestSafe(ProxyDeviceArchiveFragmentsRequest request)
    {
      var result = requestValidator.ValidateChannelRequest(request, ClientData);
      // A wrong login or password runs the anti-flood check before the exception is returned.
      if (result is IncorrectLoginOrPasswordException)
      {
        CheckAntiFloodWhenIncorrectLoginOrPassword();
      }
      return result;
    }
  }

  /// <summary>
  /// Streams a live camera channel. Video and sound requests sharing a RequesterId are paired, and
  /// the sound is carried by only one of them.
  /// </summary>
  [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
  class ProxyRequestProcessor : StreamedRequestProcessor<ProxyRequest, FrameRef>
  {
    private readonly RequestContext2 requestValidator;
    private readonly ICommonConfigController commonConfigReader;
    private readonly IAuthorizator authorizator;
    private readonly Guid queueId = Guid.NewGuid();
    private DataQueue<FrameRef> frameQueue = new FrameQueueOptions(20, 20);
    /// <summary>
    /// Counts AttachSound calls on this instance. The camera queue is attached only while the count
    /// is 0 or less and detached when it falls back to 0. soundAttached turns a repeated
    /// AttachSound into a no-op.
    /// </summary>
    private int soundAttachCount;
    private readonly object syncRoot = new object();
    private bool soundAttached;
    private bool accessRevoked;
    /// <summary>
    /// Shared by all instances and guarded by processorsLock. A later request with the same
    /// RequesterId replaces the earlier entry.
    /// </summary>
    private static readonly Dictionary<Guid, ProxyRequestProcessor> videoProcessors = new Dictionary<Guid, ProxyRequestProcessor>();
    private static readonly Dictionary<Guid, ProxyRequestProcessor> soundProcessors = new Dictionary<Guid, ProxyRequestProcessor>();
    private static readonly object processorsLock = new object();
    private int lastEmptyFrameTick = Environment.TickCount;
    private ProxyRequest request;

    public override string ToString()
    {
      return "ProxyRequestProcessor";
    }

    public ProxyRequestProcessor(RequestContext2 requestValidator, ICommonConfigController commonConfigReader, IAuthorizator authorizator)
    {
      this.requestValidator = requestValidator;
      this.commonConfigReader = commonConfigReader;
      this.authorizator = authorizator;
      MaxSentObjects = 2;
      queueReader = frameQueue;
    }

    /// <summary>
    /// Attaches the sound stream matching StreamType to this instance's frameQueue. It returns
    /// early if sound is already attached or _Release has nulled the queue. soundAttached and the
    /// count change even when CanSendSoundFrames is false.
    /// </summary>
    private void AttachSound()
    {
      lock (syncRoot)
      {
        if (soundAttached)
        {
          return;
        }

        var queue = frameQueue;

        if (queue == null)
        {
          return;
        }

        soundAttached = true;

        var camera = ServerCoreAccessor.GetRealTimeCamera(request.ChannelId);
        if (requestValidator.CanSendSoundFrames(request, ClientData) && soundAttachCount <= 0)
        {
          var streamType = request.StreamType.ToSoundChannelStreamType();
          camera.AttachFrameQueue(streamType, queueId, queue);
        }

        soundAttachCount++;
      }
    }

    /// <summary>
    /// Example: with a count of 1, the decrement gives 0, so the queue is detached and the count is
    /// reset to 0 so it never stays negative.
    /// </summary>
    private void DetachSound()
    {
      lock (syncRoot)
      {
        soundAttached = false;
        var camera = ServerCoreAccessor.GetRealTimeCamera(request.ChannelId);
        if (camera != null && --soundAttachCount <= 0)
        {
          var streamType = request.StreamType.ToSoundChannelStreamType();
          camera.DetachFrameQueue(streamType, queueId);
          soundAttachCount = 0;
        }
      }
    }

    /// <summary>
    /// A frame's picture bytes (RawFrame.UndecodedRefData) are not serialized with it: each frame sent is followed by
    /// its frames' bytes (byte[][], one per frame of FrameWithDepends, null where a frame has none).
    /// </summary>
    protected override void Run(ProxyRequest request, Action<object> send)
    {
      base.Run(request, answer =>
      {
        send(answer);
        // Other answers go out alone. A FrameRef is always followed by its byte array.
        if (answer is FrameRef frame)
          send(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(frame.FrameWithDepends, f => f?.Frame?.UndecodedRefData?.GetPixels())));
      });
    }

    protected override void _Initialize(ProxyRequest request)
    {
      this.request = request;
      // Rechecks rights on every config change. The handler is removed in _Release.
      commonConfigReader.ConfigOnServerChanged += OnConfigOnServerChanged;

      if (request.IsVideo)
      {
        lock (processorsLock)
        {
          videoProcessors[request.RequesterId] = this;
        }
      }
      else
      {
        lock (processorsLock)
        {
          soundProcessors[request.RequesterId] = this;
        }
      }

      // When video arrives and a sound partner exists, video attaches the sound and the partner
      // detaches it. When sound arrives and video exists, sound attaches, video attaches, then
      // sound detaches. Either way the sound ends on the video stream.
      if (request.IsVideo)
      {
        var streamType = request.StreamType.ToVideoChannelStreamType();
        var camera = ServerCoreAccessor.GetRealTimeCamera(request.ChannelId);
        camera.AttachFrameQueue(streamType, queueId, frameQueue);
        var soundProcessor = FindPairedProcessor(soundProcessors);

        if (soundProcessor == null)
        {
          return;
        }

        AttachSound();
        soundProcessor.DetachSound();
      }
      else
      {
        AttachSound();
        var videoProcessor = FindPairedProcessor(videoProcessors);

        if (videoProcessor == null)
        {
          return;
        }

        videoProcessor.AttachSound();
        DetachSound();
      }
    }

    protected override void _PrepareDataForSending(ProxyRequest request)
    {
      if (this.request.IsVideo)
      {
        return;
      }

      // A sound stream whose sound rides on the video stream still sends objects. When it holds no
      // data, an empty MJPEG frame is queued if the TimeHelper call on lastEmptyFrameTick with
      // 2000 returns true.
      if (!frameQueue.HasData && !soundAttached && TimeHelper.NjUMWYKPNM(ref lastEmptyFrameTick, 2000))
      {
        frameQueue.Enqueue(new FrameRef(RawFrameWrapper.CreateFromRawFrame(new RawMJPEGFrame { UndecodedRefData = NalUnitComparer.WrapBytes(new byte[0]) }), this.request.ChannelId));
      }
    }

    /// <summary>
    /// Set only by OnConfigOnServerChanged when real-time rights for the channel are gone.
    /// </summary>
    protected override bool _WorkDone => accessRevoked;

    protected override void _Release()
    {
      var camera = ServerCoreAccessor.GetRealTimeCamera(request.ChannelId);
      commonConfigReader.ConfigOnServerChanged -= OnConfigOnServerChanged;

      // Pairing is updated only while the camera exists. frameQueue is nulled regardless, which
      // makes later AttachSound calls return early.
      if (camera != null)
      {
        if (request.IsVideo)
        {
          camera.FullDetachFrameQueue(queueId);
          lock (processorsLock)
          {
            videoProcessors.Remove(request.RequesterId);
          }
          // Releasing video hands the sound back to the paired sound processor.
          FindPairedProcessor(soundProcessors)?.AttachSound();
        }
        else
        {
          // Releasing sound makes the paired video processor drop its sound queue.
          FindPairedProcessor(videoProcessors)?.DetachSound();
          if (soundAttached)
          {
            DetachSound();
          }
          lock (processorsLock)
          {
            soundProcessors.Remove(request.RequesterId);
          }
        }
      }

      frameQueue = null;
    }

    /// <summary>
    /// Returns the other half of the pair by RequesterId, or null when none is registered.
    /// </summary>
    private ProxyRequestProcessor FindPairedProcessor(Dictionary<Guid, ProxyRequestProcessor> processors)
    {
      lock (processorsLock)
      {
        processors.TryGetValue(request.RequesterId, out var processor);
        return processor;
      }
    }

    protected override Exception _ValidateRequestSafe(ProxyRequest request)
    {
      AdjustMaxSentObjects();
      return requestValidator.ValidateChannelRequest(request, ClientData);
    }

    private void AdjustMaxSentObjects()
    {
      if (NetworkType == NetworkType.Internet)
      {
        // Internet connections allow 10 objects in flight instead of 2.
        MaxSentObjects = 10;
      }
    }

    private void OnConfigOnServerChanged()
    {
      try
      {
        var user = authorizator.TryGetAuthenticatedUser(request.AuthInfo);
        // On an exception the error is logged and the previous accessRevoked value is kept.
        accessRevoked = !authorizator.IsGrantedRtForUser(user, request.ChannelId);
      }
      catch (Exception e)
      {
        LoggerFactory.LogError(e, "Error check user access permission");
      }
    }
  }

  /// <summary>
  /// Registered as a raw processor for "favicon.ico" that needs neither auth nor license. With an
  /// empty body, all its behaviour comes from RequestProcessorBase.
  /// </summary>
  [RawRequestProcessorRegInfo(NeedAuth = false, NeedLicense = false, RequestName = "favicon.ico", RequestProcessorType = typeof(FaviconRequestProcessor))]
  class FaviconRequestProcessor : RequestProcessorBase
  {
  }
}
