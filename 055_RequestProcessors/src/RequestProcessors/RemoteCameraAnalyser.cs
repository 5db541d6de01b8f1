/*
 * Streams frames from one camera channel to a remote video analytics server over a WebSocket
 * connection and passes the server's analytics events back. Starting attaches a frame queue to the
 * channel, loads a connection from the settings store, hooks its events and starts it. Each
 * successful connection starts a fresh send loop that dequeues, serializes and sends frames until
 * it is cancelled. Incoming event messages are deserialized from JSON and handed to the event
 * sink, while connection state changes are published as channel events. One semaphore makes start,
 * stop and restart run one at a time.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Config;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using Gardalor.VideoAnalyticsServer;
using Newtonsoft.Json;
using Gardalor.ClientServer.WebSockets;
using Gardalor.IpDevices;
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors {
  internal class RemoteCameraAnalyser : AnalyserBase {
    /// <summary>
    /// Attaching and detaching both use this id, so detaching removes exactly the queue this
    /// instance attached.
    /// </summary>
    private readonly Guid _id = Guid.NewGuid();
    private readonly RealTimeCameraChannel _channel;
    private readonly IVideoAnalyticsEventSink _remoteEventTransferring;
    private readonly IEventPublisher _serverChannel;
    private readonly IChannelSettingsStore _channelSettingsStore;
    private readonly SemaphoreSlim _startSemaphore = new SemaphoreSlim(1, 1);
    private WebSocketConnection _vas26ServerClient;
    /// <summary>
    /// Set before the connection is loaded, so stop still detaches the queue if loading or starting
    /// fails; stop and restart check it first.
    /// </summary>
    private bool _isChannelSubscribed;
    /// <summary>
    /// Kept so that detaching uses the same stream type that attaching used, even if the channel
    /// configuration has changed since.
    /// </summary>
    private ChannelStreamTypes _streamType;
    /// <summary>
    /// Controls the current send loop; it is replaced on every connect and nulled on disconnect.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// The channel fills this buffer once it is attached, and the send loop drains it.
    /// </summary>
    private readonly AsyncDataQueue<FrameRef> _inputQueue = new AsyncDataQueue<FrameRef>(50);

    public RemoteCameraAnalyser(
      RealTimeCameraChannel channel,
      IChannelSettingsStore channelSettingsStore,
      IVideoAnalyticsEventSink remoteEventTransferring,
      IEventPublisher serverChannel) {
      _channel = channel;
      _channelSettingsStore = channelSettingsStore;
      _remoteEventTransferring = remoteEventTransferring;
      _serverChannel = serverChannel;
    }

    private string GetName() {
      SecChannel channelConfig = _channel.ChDef;
      ServerUrls currentServerUrls = _vas26ServerClient?.GetServerUrls();

      return $"[Camera: {channelConfig.Name} ({channelConfig.Id}), Videoanalytics server: {currentServerUrls}]";
    }

    /// <summary>
    /// Failures are logged and not rethrown, so callers never see a start error; the semaphore is
    /// released before logging.
    /// </summary>
    public override async Task StartRemoteAnalysisAsync() {
      try {
        await _startSemaphore.WaitAsync();
        try {
          await StartAnalyticsOnVideoAnalyticsServer();
        }
        finally {
          _startSemaphore.Release();
        }
      }
      catch (Exception e) {
        AnalyticsLoggers.archiveServerLog.LogError(e, $"{GetName()} Error starting analytics on an analytics server.(8A0EDF45-1724-4994-94B5-D7D0B12B46BF)");
      }
    }

    /// <summary>
    /// Unlike start, errors reach the caller, but the disconnected event is published in the
    /// finally block either way.
    /// </summary>
    public override async Task StopRemoteAnalysisAsync() {
      await _startSemaphore.WaitAsync();
      try {
        await StopVideoAnalyticsIfIsRunning();
      }
      finally {
        _startSemaphore.Release();

        var @event = new VideoAnalyticsServerDisconnectedEvent(_channel.ChannelId);
        SendEvent(@event);
      }
    }

    /// <summary>
    /// Sends the command over the current connection and binary-deserializes the response payload.
    /// </summary>
    public override async Task<object> SendPluginCommandAsync(PluginCommand pluginCommand) {
      var command =
        CommandFactory.CreatePluginCommand(pluginCommand);
      var responseCommand =
        await _vas26ServerClient.SendCommandAsync(command);

      using var responseStream = new MemoryStream(responseCommand.Payload());

      return StreamBuffers.BinarySerializer.Deserialize<object>(responseStream);
    }

    /// <summary>
    /// The restart runs on a separate task so the handler returns at once; the restart then waits
    /// for the semaphore.
    /// </summary>
    private void VAS26ServerClientOnStopped() {
      TaskLauncher.LaunchTask(RestartAnalysisIfNecessary,
        "Exception during task execution");
    }

    private void VAS26ServerClientOnDisconnected() {
      // Stops the send loop so no frames are pushed to a dropped connection.
      CancelSending();

      AnalyticsLoggers.archiveServerLog.LogError($"{GetName()} Lost Connection with Video Analytics Server ");
    }

    private void VAS26ServerClientOnConnectedSuccessfully() {
      // Cancelling first ensures that a reconnect replaces the earlier send loop instead of adding
      // a second one.
      CancelSending();
      _cancellationTokenSource = new CancellationTokenSource();
      TaskLauncher.LaunchTask(ConnectAndSendAsync,
        "Exception during task execution");
    }

    private void CancelSending() {
      _cancellationTokenSource?.Cancel();
      _cancellationTokenSource?.Dispose();
      _cancellationTokenSource = null;
    }

    /// <summary>
    /// Does nothing if analysis was stopped in the meantime; otherwise it stops fully and starts
    /// again, which loads a new connection.
    /// </summary>
    private async Task RestartAnalysisIfNecessary() {
      try {
        await _startSemaphore.WaitAsync();

        try {
          if (!_isChannelSubscribed)
            return;

          await StopVideoAnalyticsIfIsRunning();
          await StartAnalyticsOnVideoAnalyticsServer();
        }

        finally {
          _startSemaphore.Release();
        }
      }
      catch (Exception e) {
        AnalyticsLoggers.archiveServerLog.LogError(e,
          $"{GetName()} Failed to restart RemoteCameRaanalyser (3D913D92-9A1B-47AD-983F-A806A4995BD8)");
      }
    }

    private async Task StartAnalyticsOnVideoAnalyticsServer() {
      SecChannel channelConfig = _channel.ChDef;
      AnalyticsLoggers.archiveServerLog.LogInformation($"{GetName()} Trying to run remote analytics by chamber");
      _isChannelSubscribed = true;
      _streamType = channelConfig.AnalyseStreamType.ToVideoChannelStreamType();
      _channel.AttachFrameQueue(_streamType, _id, _inputQueue);

      // A new connection is loaded on every start, because stopping disposes the previous one.
      _vas26ServerClient =
        await _channelSettingsStore.LoadChannelSettingsAsync(channelConfig);

      _vas26ServerClient.Stopped += VAS26ServerClientOnStopped;
      _vas26ServerClient.Connected +=
        VAS26ServerClientOnConnectedSuccessfully;

      _vas26ServerClient.Disconnected += VAS26ServerClientOnDisconnected;
      _vas26ServerClient.MessageReceived += VAS26ServerClientOnEventReceived;
      _vas26ServerClient.ReconnectFailed += VAS26ServerClientOnConnectionLost;
      // The handlers are registered before starting, so a Connected event raised during startup is
      // not missed.
      await _vas26ServerClient.StartAsync();
    }

    private void VAS26ServerClientOnEventReceived(CommandResponse message) {
      // Only event messages are handled here; all other command types are ignored.
      if (message.GetCommandType() != CommandType.Event)
        return;

      try {
        var serializedMessage = Encoding.UTF8.GetString(message.Payload());
        var settings = new JsonSerializerSettings {
          ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
          TypeNameHandling = TypeNameHandling.Objects,
          Binder = new TypeNameAssemblyExcludingSerializationBinder()
        };

        // If the params are not EventResponseParams or the event is not a
        // VideoAnalyticsServerEvent, the casts yield null, and that null is passed to the sink.
        var event1 =
          ((
              JsonConvert.DeserializeObject<SuccessResponse>(serializedMessage, settings)
                .SuccessParams as EventResponseParams)?.Event as
            VideoAnalyticsServerEvent);

        _remoteEventTransferring.OnAnalyticsEvent(event1);
      }
      catch (Exception e) {
        AnalyticsLoggers.archiveServerLog.LogError(e,
          $"{GetName()} Error when receiving an event from server video analytics");
      }
    }

    private void VAS26ServerClientOnConnectionLost() {
      var @event = new VideoAnalyticsServerConnectionLostEvent(_channel.ChannelId);
      SendEvent(@event);
    }

    private async Task StopVideoAnalyticsIfIsRunning() {
      // Clearing the flag first makes a second stop return immediately.
      if (!_isChannelSubscribed)
        return;

      _isChannelSubscribed = false;
      _channel.DetachFrameQueue(_streamType, _id);

      if (_vas26ServerClient == null)
        return;

      try {
        // The connection is disposed even if StopAsync throws.
        await _vas26ServerClient.StopAsync();
      }
      finally {
        _vas26ServerClient.Dispose();
      }
    }

    private async Task ConnectAndSendAsync() {
      // Settings are saved before the connected event is published and before any frames are sent.
      await _channelSettingsStore.SaveChannelSettingsAsync(_vas26ServerClient, _channel.ChDef, _cancellationTokenSource.Token);

      var @event = new VideoAnalyticsServerConnectedEvent(_channel.ChannelId);
      SendEvent(@event);

      await PushToServeItselfAsync(_cancellationTokenSource.Token);
    }

    private async Task PushToServeItselfAsync(CancellationToken ct) {
      try {
        // Each dequeue waits at most 15000 ms. A timeout or a null frame yields null, and the loop
        // then sleeps 10 ms and retries. Send errors are swallowed the same way, so only
        // cancellation ends the loop.
        while (!ct.IsCancellationRequested) {
          try {
            byte[] frame;
            using (var timeoutSource = new CancellationTokenSource(15000)) {
              frame = await DequeueFrameAsync(timeoutSource.Token);
            }
            if (frame != null)
            {
              await _vas26ServerClient.SendAsync(frame);
            }
            else
            {
              await Task.Delay(10);
            }
          }
          catch (Exception)
          {
            await Task.Delay(10);
          }
        }
      }
      catch (Exception exception) {
        LoggerFactory.LogError(exception,
          $"{GetName()} Error in the sending cycle to the video analytics server");
      }
    }

    /// <summary>
    /// Returns null on a timeout, a null reference or any exception, which is printed to the
    /// console. The frame reference is disposed after serialization.
    /// </summary>
    private async Task<byte[]> DequeueFrameAsync(CancellationToken ct) {
      try {
        var channelId = _channel.ChannelId;
        using (var frameRef = await _inputQueue.DequeueAsync(ct)) {
          if (frameRef == null)
            return null;

          return FrameWrapperSerializer.Serialize(frameRef.FrameWrapper, channelId);
        }
      }
      catch (Exception e) {
        Console.WriteLine(e);
      }

      return null;
    }

    private void SendEvent(RawEvent @event) {
      // Wraps the raw event as a channel event with system initiator type None and category None
      // before publishing it.
      var coreEvent = CoreEvent.CreateChannelEvent(_channel.ChannelId, @event,
        EventInitiatorFactory.Create(SystemInitiatorTypes.None),
        EventCategories.None);
      _serverChannel.SendEvent(coreEvent);
    }
  }
}
