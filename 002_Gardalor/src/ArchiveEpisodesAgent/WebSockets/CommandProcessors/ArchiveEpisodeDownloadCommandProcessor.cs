/*
 * Handles archive episode download commands. A Start command opens a download stream from the
 * archive service and pushes its frames to the WebSocket in the background. A Stop command cancels
 * that background push. Each running download is tracked by its DownloadId in a map of
 * cancellation sources, which StartDownloadAsync fills and StopDownload empties. The command gets
 * an Ok reply as soon as Start or Stop returns. Frames follow later as binary messages, and the
 * final download status follows later as a separate response.
 */
using System;
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets.DTO;
using ArchiveEpisodesAgent.WebSockets.WebSocketsBase;
using Microsoft.Extensions.Logging;

namespace ArchiveEpisodesAgent.WebSockets.CommandProcessors
{
    public class ArchiveEpisodeDownloadCommandProcessor
        : BaseCommandProcessor<ArchiveEpisodeDownloadCommand>
    {
        private readonly IArchiveServiceConnection _archiveServiceConnection;
        private readonly ILogger<ArchiveEpisodeDownloadCommandProcessor> _logger;

        /// <summary>
        /// Holds one cancellation source per DownloadId. A repeated Start with the same ID replaces
        /// the stored source.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, CancellationTokenSource> _downloadIdToCtsMap
            = new ConcurrentDictionary<Guid, CancellationTokenSource>();

        public ArchiveEpisodeDownloadCommandProcessor(
            IConnectionController connectionController,
            ICommandResponseFactory commandResponseFactory,
            IArchiveServiceConnection archiveServiceConnection,
            ILogger<ArchiveEpisodeDownloadCommandProcessor> logger) 
                : base(connectionController, commandResponseFactory)
        {
            _archiveServiceConnection = archiveServiceConnection;
            _logger = logger;
        }

        /// <summary>
        /// Dispatches on MessageCode. An unknown code sends its own error reply and returns, so the
        /// Ok reply further down is sent only for Start and Stop. Any exception, including the one
        /// StartDownloadAsync rethrows, becomes an error reply that carries the exception text.
        /// </summary>
        protected override async Task ProcessCommandAsync(ArchiveEpisodeDownloadCommand command)
        {
            try
            {
                switch (command.MessageCode)
                {
                    case ArchiveEpisodeDownloadMessageCode.Start:
                        await StartDownloadAsync(command);
                        break;
                    case ArchiveEpisodeDownloadMessageCode.Stop:
                        StopDownload(command);
                        break;
                    default:
                        await SendUnknownMessageCodeResponseAsync(command);
                        return;
                }

                var commandResponse = new CommandResponse(
                    command.RequestId,
                    command.CommandType,
                    MessageCode.OkWithEmptyBody);
                await ConnectionController.SendCommandResponseAsync(commandResponse);
            }
            catch (Exception e)
            {
                var commandResponse = CommandResponseFactory.CreateError(
                    $"Unknown error while processing command ({command}): \n {e}",
                    command);
                await ConnectionController.SendCommandResponseAsync(commandResponse);
            }
        }

        /// <summary>
        /// Cancels and disposes the source stored for the DownloadId. If the ID is not in the map,
        /// it returns quietly and the caller still sends Ok. Exceptions are only logged, so a Stop
        /// never produces an error reply.
        /// </summary>
        private void StopDownload(ArchiveEpisodeDownloadCommand command)
        {
            var downloadId = command.DownloadId;
            try
            {
                bool isBufferBlockRemoved = _downloadIdToCtsMap.TryRemove(downloadId, out var downloadCts);
                if (!isBufferBlockRemoved) return;
                // Cancelling the token makes the push loop stop before its next frame read. The
                // source is removed from the map before this, so a second Stop for the same ID
                // finds nothing.
                if (!downloadCts.IsCancellationRequested) downloadCts.Cancel();
                downloadCts.Dispose();
            }
            catch (Exception e)
            {
                const string errorMessageBase = 
                    "Error while trying to stop archive episode download. ";
                string errorMessage 
                    = errorMessageBase + $"Download ID = {downloadId}, episode ID = {command.EpisodeId}";
                _logger.LogError(e, errorMessage);
            }
        }
        
        /// <summary>
        /// The source is stored before the stream is opened, and its token is also passed to the
        /// archive service call. The push then runs as a separate task, so this method returns, and
        /// the Ok reply goes out, without waiting for any frames.
        /// </summary>
        private async Task StartDownloadAsync(ArchiveEpisodeDownloadCommand command)
        {
            try
            {
                var downloadCts = new CancellationTokenSource();
                _downloadIdToCtsMap[command.DownloadId] = downloadCts;
                var downloader = await _archiveServiceConnection.GetArchiveEpisodeDownloadStreamAsync(
                    command.EpisodeId, command.ReceiverParams, command.BufferedReadPortion, downloadCts.Token);
                var downloadFramesTask = new Task(
                    async () =>
                    {
                        await PushFramesToWebSocketAsync(command, downloader, downloadCts.Token);
                    }, 
                    TaskCreationOptions.LongRunning);
                downloadFramesTask.Start();
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Error while trying to start download ({command})");
                // Rethrowing lets ProcessCommandAsync turn the failure into an error reply to the
                // client.
                throw;
            }
        }

        /// <summary>
        /// Loops until the download's token is cancelled. On a DownloadFrame status it serializes
        /// the current frame tagged with the DownloadId, sends it and reads the next one. On any
        /// other status it sends a single success reply carrying the DownloadId and CurrentStatus,
        /// then breaks. A WebSocketException is logged and also ends the loop. Any other exception
        /// is logged, and the loop goes on to the next frame.
        /// </summary>
        private async Task PushFramesToWebSocketAsync(
            ArchiveEpisodeDownloadCommand command,
            IArchiveEpisodeDownloadFramesEnumerator downloadFramesEnumerator,
            CancellationToken cancellationToken)
        {
            var downloadId = command.DownloadId;
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    var archiveEpisodeDownloadStatus = await downloadFramesEnumerator.MoveToNextFrameAsync();
                    if (archiveEpisodeDownloadStatus == ArchiveEpisodeDownloadStatus.DownloadFrame)
                    {
                        var frame = downloadFramesEnumerator.CurrentFrame;
                        byte[] frameBytes = FrameSerializer.Serialize(frame, downloadId);
                        await ConnectionController.SendBytesAsync(frameBytes);
                        continue;
                    }
                    else
                    {
                        var downloadStatus = downloadFramesEnumerator.CurrentStatus;
                        var archiveEpisodeDownloadResponseParams = new ArchiveEpisodeDownloadResponseParams
                        {
                            DownloadId = downloadId,
                            ArchiveEpisodeDownloadStatus = downloadStatus
                        };
                        // The status reply gets a fresh Guid as its request ID, because it answers
                        // no particular client request; the client matches it by the DownloadId
                        // inside the params.
                        var commandResponse = CommandResponseFactory
                            .CreateSuccessWithParams(
                                Guid.NewGuid(),
                                command.CommandType,
                                archiveEpisodeDownloadResponseParams);
                        await ConnectionController.SendCommandResponseAsync(commandResponse);
                        _logger.LogInformation(
                            "Successfully sent download status " +
                            $"(episodeId {command.EpisodeId}, downloadId {downloadId}," +
                            $" status {downloadStatus})");
                    }
                }
                catch (WebSocketException e)
                {
                    _logger.LogError(e, $"Error while processing archive episode download ({command})");
                }
                catch (Exception e)
                {
                    _logger.LogError(e, $"Error while processing next downloaded frame of archive episode ({command})");
                    continue;
                }

                // Reached after a status reply or a WebSocketException; both end this download's
                // push.
                break;
            }
        }

        private async Task SendUnknownMessageCodeResponseAsync(ArchiveEpisodeDownloadCommand command)
        {
            var commandResponse = CommandResponseFactory.CreateError(
                $"Unknown message code: {command.MessageCode}", command);
            await ConnectionController.SendCommandResponseAsync(commandResponse);
        }
    }
}
