/*
 * Handles start-media-stream commands for one connection. It checks group permissions per camera,
 * registers a data query on the session, and runs a background loop that reads frames from the
 * session and sends them to the client. Buffer callbacks from the playback control pause and
 * resume that loop; while it is paused, one buffer-capacity message is sent and the loop then
 * polls. When the servers config changes, the client gets a forbidden response for each stream the
 * user may no longer see, and the stored config is replaced. Initialize must run before commands
 * arrive, and ReleaseAsync unsubscribes, cancels the loop and disposes the session.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    [CommandHandler(CommandType.StartMediaStream)]
    internal class StartMediaStreamProcessor : BaseCommandProcessor<StartMediaStreamCommand>
    {
        private readonly Logger logger = LoggerFactory.CreateLoggerForCurrentClass("CommandProcessors");

        private readonly IDataQuerySession rawDataProcessorsHandler;
        private readonly ICommonConfigController commonConfigController;
        private readonly IServersConfigReader serversConfigReader;
        private readonly IPlaybackControl serverBufferFramesGetter;
        /// <summary>
        /// Cancelled only in ReleaseAsync; its token ends the frame loop and interrupts both the
        /// delay and the pending frame read.
        /// </summary>
        private readonly CancellationTokenSource frameProcessorCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Null until Initialize runs, and IsAccessForbidden dereferences it, so commands handled
        /// before Initialize would fail.
        /// </summary>
        private ServersConfig serversConfig;

        /// <summary>
        /// Written by the playback control callbacks and read on every pass of the frame loop,
        /// which reads no frames while it is true.
        /// </summary>
        private bool isFrameSendingSuspended;
        /// <summary>
        /// Makes sure only one buffer-capacity message is sent per suspension; OnBufferOverflow
        /// clears it so the next suspension sends one again.
        /// </summary>
        private bool skipFramesFlag;

        public StartMediaStreamProcessor(CommandContext connectionController
            , ClientResponder commandResponseFactory
            , IDataQuerySession rawDataProcessorsHandler
            , ICommonConfigController commonConfigController
            , IServersConfigReader serversConfigReader
            , IPlaybackControl serverBufferFramesGetter)
            : base(connectionController, commandResponseFactory)
        {
            this.rawDataProcessorsHandler = rawDataProcessorsHandler;
            this.commonConfigController = commonConfigController;
            // Removed again in ReleaseAsync, so a released processor no longer reacts to config
            // changes.
            this.commonConfigController.ConfigOnServerChanged += OnServersConfigChanged;
            this.serversConfigReader = serversConfigReader;
            this.serverBufferFramesGetter = serverBufferFramesGetter;
            // The completed callback suspends sending and the stopped callback resumes it; both
            // only flip the flags the frame loop reads.
            this.serverBufferFramesGetter.SubscribeCompleted(OnBufferOverflow);
            this.serverBufferFramesGetter.SubscribeStopped(OnBufferDecreasedBelowLowLimit);
        }

        private void OnBufferOverflow()
        {
            isFrameSendingSuspended = true;
            // Clearing this makes the next loop pass launch the capacity notification once before
            // it starts polling.
            skipFramesFlag = false;
        }

        private void OnBufferDecreasedBelowLowLimit()
        {
            // The skip flag stays set here and is cleared only by the next overflow.
            isFrameSendingSuspended = false;
        }

        public override void Initialize()
        {
            // Loaded before the loop starts and before any command is checked, since the access
            // check reads the stored config.
            serversConfig = serversConfigReader.GetConfig();
            // Started without awaiting; the loop runs until the token from ReleaseAsync is
            // cancelled.
            TaskLauncher.LaunchTask(ProcessFramesAsync, "Error during sending frames in frames processor.");
        }

        public override Task ReleaseAsync()
        {
            commonConfigController.ConfigOnServerChanged -= OnServersConfigChanged;
            frameProcessorCancellationTokenSource.Cancel();
            rawDataProcessorsHandler.Dispose();
            return Task.CompletedTask;
        }

        protected override async Task ProcessCommandAsync(StartMediaStreamCommand c)
        {
            var requestIsForbidden = IsAccessForbidden(c);
            if (requestIsForbidden)
            {
                // A forbidden request gets the real-time forbidden response even when it carries
                // archive parameters.
                await SendVideoStreamClosedResponse(c.RequestId);
            }
            else
            {
                // With no records left in the session, the buffer accounting is reset so a new
                // first stream starts from an empty count.
                if (rawDataProcessorsHandler.GetRecordCount() == 0)
                {
                    serverBufferFramesGetter.Reset();
                }
                var dataQueryParams = CreateDataQueryParams(c.RequestId, c.StartMediaStreamParams);
                // A false result is treated as a duplicate query and answered with an error
                // response; nothing else is sent back on success, because frames follow through
                // the loop.
                var queryWasAdded = rawDataProcessorsHandler.TryQueryChannel(dataQueryParams, ConnectionController.GetAuthInfo(), serverBufferFramesGetter);
                if (!queryWasAdded)
                {
                    var errorResponse =
                        CommandResponseFactory.CreateErrorResponse("requesting stream already exists", c);
                    await ConnectionController.SendResponseAsync(errorResponse);
                }
            }
        }

        private bool IsAccessForbidden(StartMediaStreamCommand c)
        {
            try
            {
                var startMediaStreamParams = c.StartMediaStreamParams;
                // A request without archive parameters is a live request, so the real-time rule
                // applies; otherwise the archive rule is checked.
                var requestIsRealTime = startMediaStreamParams.ArchiveParams == null;
                var requestedCameraId = startMediaStreamParams.CameraId;
                var commonConfig = commonConfigController.GetCommonConfig();
                var user = commonConfig.GetAuthorizedUser(ConnectionController.GetAuthInfo());
                // The indexer throws for a camera missing from the config. The catch logs the
                // error and rethrows, so an unknown camera fails the command and is not treated as
                // forbidden. A channel of the config no binding names is the single server's own.
                var currentBindings = !serversConfig.ChannelBindings.ContainsKey(requestedCameraId) && commonConfig.ChannelsConfig.HasSecChannel(requestedCameraId)
                    ? new ChannelBindings() : serversConfig.ChannelBindings[requestedCameraId];
                return requestIsRealTime
                    ? currentBindings.IsRealTimeForbidden(user.Group)
                    : currentBindings.IsArchiveForbidden(user.Group);
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so a failed lookup fails the command instead of counting as
                // allowed or forbidden.
                logger.Error(ex, "Error occurred while determinate access to camera");
                throw;
            }
        }

        private void OnServersConfigChanged()
        {
            // Runs the re-check in a launched task so the config event handler returns at once.
            TaskLauncher.LaunchTask(ReadServerConfigAndProcessChangesAsync, "Exception during task execution");
        }

        private async Task ReadServerConfigAndProcessChangesAsync()
        {
            var newServerConfig = await TaskLauncher.RunLongRunningTaskAsync(ReadServerConfig);
            var currentUser = commonConfigController.GetCommonConfig()
                .GetAuthorizedUser(ConnectionController.GetAuthInfo());
            // If the user is no longer found, nothing is closed and the old config is kept, so the
            // next change is compared against that same old config.
            if (currentUser != null)
            {
                var streamParamsToClose = GetStreamInfoWhoseAccessIsGoingToBeClosed(serversConfig,
                    newServerConfig, currentUser);
                await LeaveStreamsWithIds(streamParamsToClose);
                // Replaced only after the responses are sent, because the difference is computed
                // against the previous config.
                serversConfig = newServerConfig;
            }
        }

        private IEnumerable<QueryConnectionInfo> GetStreamInfoWhoseAccessIsGoingToBeClosed(
            ServersConfig previousConfig, ServersConfig newConfig, User user)
        {
            var streamInfoForCameraIdsWhichWillBeDeleted = new List<QueryConnectionInfo>();

            // Cameras bound before but missing now lose every stream, live or archive, without any
            // group check.
            var camerasWhichWillDeleted = previousConfig.ChannelBindings.Select(bindings => bindings.Key).Where(cameraId => !newConfig.ChannelBindings.ContainsKey(cameraId));
            var gatheredInfoForCameraIds = GetStreamsByCameraIdsFromQueryHandler(camerasWhichWillDeleted);

            streamInfoForCameraIdsWhichWillBeDeleted.AddRange(gatheredInfoForCameraIds);

            // For cameras still bound, non-local records count as live streams and local records
            // as archive streams, so the two filters never pick the same record.
            foreach (var (cameraId, bindings) in newConfig.ChannelBindings)
            {
                if (bindings.IsRealTimeForbidden(user.Group))
                {
                    var processorInfos = GetFrameProcessorInfoForRealTimeRequests(cameraId);
                    streamInfoForCameraIdsWhichWillBeDeleted.AddRange(processorInfos);
                }
                if (bindings.IsArchiveForbidden(user.Group))
                {
                    var processorInfos = GetFrameProcessorInfoForArchiveFrameRequests(cameraId);
                    streamInfoForCameraIdsWhichWillBeDeleted.AddRange(processorInfos);
                }
            }
            return streamInfoForCameraIdsWhichWillBeDeleted;
        }

        private IEnumerable<QueryConnectionInfo> GetStreamsByCameraIdsFromQueryHandler(IEnumerable<Guid> ids)
        {
            var results = new List<QueryConnectionInfo>();
            foreach (var id in ids)
            {
                var info = rawDataProcessorsHandler.GetChannelRecords(id);
                results.AddRange(info);
            }
            return results;
        }

        private IEnumerable<QueryConnectionInfo> GetFrameProcessorInfoForRealTimeRequests(Guid cameraId)
        {
            return rawDataProcessorsHandler.GetChannelRecords(cameraId).Where(streamInfo => !streamInfo.GetIsLocal());
        }

        private IEnumerable<QueryConnectionInfo> GetFrameProcessorInfoForArchiveFrameRequests(Guid cameraId)
        {
            return rawDataProcessorsHandler.GetChannelRecords(cameraId).Where(streamInfo => streamInfo.GetIsLocal());
        }

        private async Task LeaveStreamsWithIds(IEnumerable<QueryConnectionInfo> streamInfo)
        {
            // Materialized once so the lazy sequences are not enumerated again for each id.
            var requestedStreamQueryIds = streamInfo.Select(stream => stream.GetQueryId()).ToList();

            var ids = rawDataProcessorsHandler.FilterChannelIds(requestedStreamQueryIds);

            // Ids the session returns from FilterChannelIds get the real-time forbidden response;
            // every other id gets the archive forbidden response.
            foreach (var id in requestedStreamQueryIds)
            {
                if (ids.Contains(id))
                {
                    await SendVideoStreamClosedResponse(id);
                    continue;
                }
                await SendArchiveStreamClosedResponse(id);
            }
        }

        private async Task SendVideoStreamClosedResponse(Guid queryId)
        {
            var clientCommand = CommandResponseFactory.CreateRealTimeForbiddenRequest(queryId, CommandType.StartMediaStream);
            await ConnectionController.SendResponseAsync(clientCommand);
        }

        private async Task SendArchiveStreamClosedResponse(Guid queryId)
        {
            var clientCommand = CommandResponseFactory.CreateArchiveForbiddenRequest(queryId, CommandType.StartMediaStream);
            await ConnectionController.SendResponseAsync(clientCommand);
        }

        private Task ProcessFramesAsync()
        {
            return ProcessFramesAsync(frameProcessorCancellationTokenSource.Token);
        }

        private async Task ProcessFramesAsync(CancellationToken c)
        {
            // Checked before each pass; cancellation during the delay or the read ends the task by
            // throwing instead.
            while (!c.IsCancellationRequested)
            {
                if (isFrameSendingSuspended)
                {
                    if (!skipFramesFlag)
                    {
                        // Launched once per suspension, and the flag stops further launches until
                        // OnBufferOverflow clears it.
                        TaskLauncher.LaunchTask(SkipFramesInQueriesAsync, "Exception during task execution");
                        skipFramesFlag = true;
                    }
                    else
                    {
                        // While suspended and already notified, the loop polls the flag every 100
                        // ms instead of reading frames.
                        await Task.Delay(100, c);
                    }
                }
                else
                {
                    // A null result, or cancellation after the read, sends nothing and goes
                    // straight to the next pass.
                    var generatedFrame = await rawDataProcessorsHandler.ReadQueryResultAsync(c);
                    if (generatedFrame != null && !c.IsCancellationRequested)
                    {
                        CommandResponse command;
                        // A frame whose IsComplete is true is sent as a payload-free skip message
                        // on its channel id, so a null IsComplete counts as false.
                        if (generatedFrame.IsComplete.GetValueOrDefault())
                        {
                            command = CreateSkipFramesRequest(generatedFrame);
                        }
                        else if (generatedFrame.IsAudio())
                        {
                            // Audio frames are sent as they come and are not added to the buffer
                            // count.
                            command = CreateDirectByteResponse(generatedFrame);
                        }
                        else
                        {
                            command = CreateByteResponse(generatedFrame);
                            // Only video frames add to the buffer count, in whole kilobytes by
                            // integer division: a 3000-byte command adds 2, and any command under
                            // 1024 bytes adds 0.
                            serverBufferFramesGetter.IncreaseFrameInProcessor(command.CalculateCommandLength() / 1024);
                        }

                        await ConnectionController.SendResponseAsync(command);
                    }
                }
            }
        }

        private CommandResponse CreateSkipFramesRequest(MediaFrame frame)
        {
            return new CommandResponse(frame.ChannelId, CommandType.StartMediaStream, MessageCode.FrameShouldSkip);
        }

        private CommandResponse CreateDirectByteResponse(MediaFrame frame)
        {
            var collectedBytes = CollectBytesForResponse(frame);
            return new CommandResponse(frame.ChannelId, CommandType.StartMediaStream, MessageCode.AudioFrame, collectedBytes);
        }

        private async Task SkipFramesInQueriesAsync()
        {
            // Not tied to any query, so it carries a fresh id and the client-message command type.
            var command = new CommandResponse(Guid.NewGuid(), CommandType.MessageToClient, MessageCode.BufferCapacityStateUpdate);
            await ConnectionController.SendResponseAsync(command);
        }

        private static CommandResponse CreateByteResponse(MediaFrame frame)
        {
            var collectedBytes = CollectBytesForResponse(frame);
            return new CommandResponse(frame.ChannelId, CommandType.StartMediaStream, MessageCode.VideoFrame, collectedBytes);
        }

        private static byte[] CollectBytesForResponse(MediaFrame frame)
        {
            // Builds the layout format byte, 16-bit codec-config length, codec config, 64-bit
            // timestamp in milliseconds, then payload; 20 config bytes and a 1000-byte payload
            // give 1 + 2 + 20 + 8 + 1000 = 1031 bytes.
            var encodingFormat = MediaFrameExtensions.ToEncodingFormat(frame);
            // A frame without codec config writes a zero length and no config bytes, so the
            // timestamp follows right after the length.
            var spsPpsData = frame.CodecConfig ?? Array.Empty<byte>();
            var framePayloadLength = frame.Data.DataLength();
            var collectedResult = new byte[1 + 2 + spsPpsData.Length + 8 + framePayloadLength];
            var startIndex = 0;
            // Only the first of the two bytes BitConverter yields is kept, which is the low byte
            // on a little-endian machine.
            Buffer.BlockCopy(BitConverter.GetBytes(((short) encodingFormat)), 0, collectedResult, startIndex, 1);
            startIndex = startIndex + 1;
            // The length is written as two bytes in machine byte order, matching the two bytes
            // reserved in the array size.
            var spsPpsDataLengthBytes = BitConverter.GetBytes((short) spsPpsData.Length);
            Buffer.BlockCopy(spsPpsDataLengthBytes, 0, collectedResult, startIndex, spsPpsDataLengthBytes.Length);
            startIndex = startIndex + spsPpsDataLengthBytes.Length;
            Buffer.BlockCopy(spsPpsData, 0, collectedResult, startIndex, spsPpsData.Length);
            startIndex = startIndex + spsPpsData.Length;
            // Timestamp is taken as UTC with zero offset before it is converted to Unix
            // milliseconds.
            Buffer.BlockCopy(BitConverter.GetBytes(new DateTimeOffset(frame.Timestamp, TimeSpan.Zero).ToUnixTimeMilliseconds()), 0, collectedResult, startIndex, 8);
            startIndex = startIndex + 8;
            Buffer.BlockCopy(frame.Data.CollectData(), 0, collectedResult, startIndex, frame.Data.DataLength());
            return collectedResult;
        }

        private ServersConfig ReadServerConfig()
        {
            return serversConfigReader.GetConfig();
        }

        private DataQueryChannelParams CreateDataQueryParams(Guid queryId, StartMediaStreamParams startMediaStreamParams)
        {
            // Sent as lowercase "true" or "false" because the parameters are strings.
            var isRawOn = startMediaStreamParams.VideoStreamParams.StreamFormat == StreamFormat.Raw;
            var soundStreamParams = "off";
            // Sound is on only when sound parameters are present and their flag is set; otherwise
            // "off" is sent.
            if (startMediaStreamParams.SoundStreamParams != null && startMediaStreamParams.SoundStreamParams.IsSoundOn)
            {
                soundStreamParams = "on";
            }
            // For live requests every archive field is null and IsArchive is false; starttime is
            // formatted day-first with an unpadded 24-hour hour in the invariant culture.
            return new DataQueryChannelParams
            {
                QueryId = queryId,

                ChannelId = startMediaStreamParams.CameraId,
                fps = startMediaStreamParams.DisplayParams.Fps.ToString(),
                resolutionx = startMediaStreamParams.DisplayParams.Width.ToString(),
                resolutiony = startMediaStreamParams.DisplayParams.Height.ToString(),
                streamtype = startMediaStreamParams.VideoStreamParams.StreamType,
                rawh264 = isRawOn.ToString().ToLower(),
                isforward = startMediaStreamParams.ArchiveParams?.IsForward.ToString(),
                starttime =
                    startMediaStreamParams.ArchiveParams?.StartTimeUtc.ToString("dd.MM.yyyy H:mm:ss",
                        CultureInfo.InvariantCulture),
                speed = startMediaStreamParams.ArchiveParams?.Speed.ToString(CultureInfo.InvariantCulture),
                sound = soundStreamParams,
                soundformat = startMediaStreamParams.SoundStreamParams?.SoundFormat.ToString(),
                fullscreen = startMediaStreamParams.DisplayParams.IsFullScreen ? "on" : "off",
                IsArchive = startMediaStreamParams.ArchiveParams != null,
                isinfochannel = "false",
                oneframeonly = "false"
            };
        }
    }
}
