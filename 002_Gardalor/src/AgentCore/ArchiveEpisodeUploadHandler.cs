/*
 * Handles archive episode upload commands from a WebSocket connection. StartUpload gets a frame
 * enumerator for the upload ID, starts the upload on a long-running background task and
 * acknowledges at once. EndOfArchive stores an empty raw frame under the same upload ID, and any
 * other code gets an error reply. The background upload hands the frames to the archive session,
 * removes the buffer and then sends a JSON status message. All uploads share one cancellation
 * token source, which CompleteAsync cancels and discards; the next start creates a new one.
 */
using System;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets;
using ArchiveEpisodesAgent.WebSockets.DTO;

// ReSharper disable once CheckNamespace
namespace AgentCore
{
    internal class ArchiveEpisodeUploadHandler : CommandHandler<ArchiveEpisodeUploadCommand>
    {
        private readonly IFrameBufferRegistry _persistenceHelper;
        private readonly IArchiveSession _processor;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Set from 0 to 1 with Interlocked.Exchange and never reset, so the Closed callback is
        /// registered at most once for this handler's lifetime.
        /// </summary>
        private int _uploadEndedSubscribed;

        public ArchiveEpisodeUploadHandler(
            IWebSocketTransport transport,
            IMessageFactory messageFactory,
            IArchiveSession processor,
            IFrameBufferRegistry persistenceHelper)
            : base(transport, messageFactory)
        {
            _processor = processor;
            _persistenceHelper = persistenceHelper;
        }

        public override Task CompleteAsync()
        {
            // Cancel comes before Dispose so running uploads see the request; nulling the field
            // makes the next StartUpload create a fresh source.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = null;

            return base.CompleteAsync();
        }

        protected override async Task SendAsync(ArchiveEpisodeUploadCommand command)
        {
            bool acknowledge;

            switch (command.MessageCode)
            {
                case ArchiveEpisodeUploadMessageCode.EndOfArchive:
                {
                    acknowledge = true;
                    // The empty frame is stored under the same upload ID that StartUpload's
                    // enumerator was obtained for.
                    await _persistenceHelper.StoreFrame(command.UploadId, new StandardRawFrame());

                    break;
                }
                case ArchiveEpisodeUploadMessageCode.StartUpload:
                {
                    acknowledge = await StartArchiveEpisodesUploadAsync(command);

                    break;
                }

                default:
                {
                    var error = GetContext().ComposeCommand(
                        $"Unknown message code: {command.MessageCode}",
                        command);
                    await GetConnection().SendMessageAsync(error);

                    return;
                }
            }

            // False only when a start failed, because that path has already sent its own error
            // reply.
            if (acknowledge)
            {
                // The request ID is echoed so the client can match this empty OK reply to its
                // command.
                var response = new CommandEnvelope(
                    command.RequestId,
                    command.CommandType,
                    MessageCode.OkWithEmptyBody);

                await GetConnection().SendMessageAsync(response);
            }
        }

        private async Task<bool> StartArchiveEpisodesUploadAsync(ArchiveEpisodeUploadCommand command)
        {
            try
            {
                // All starts share the handler's token source, so CompleteAsync cancels every
                // upload.
                _cancellationTokenSource ??= new CancellationTokenSource();
                // The token is copied into a local so the background upload keeps it even after
                // CompleteAsync sets the field to null.
                var uploadToken = _cancellationTokenSource.Token;
                var framesEnumerator = _persistenceHelper.GetFrameEnumerator(command.UploadId);

                // The method returns true without awaiting this task. The client's acknowledgement
                // only means the upload started, and the result arrives later as a separate status
                // message.
                var task = new Task(async () => await UploadArchiveEpisodeAsync(command, framesEnumerator,
                        uploadToken),
                    TaskCreationOptions.LongRunning);
                task.Start();

                return true;
            }
            catch (FrameIdException)
            {
                // A FrameIdException thrown while preparing the upload is reported as a duplicate
                // upload ID, and the method returns false.
                var error =
                    GetContext().ComposeCommand($"Upload with ID {command.UploadId} already exists", command);
                await GetConnection().SendMessageAsync(error);
            }

            return false;
        }

        private async Task UploadArchiveEpisodeAsync(
            ArchiveEpisodeUploadCommand command,
            IFrameEnumerator framesEnumerator,
            CancellationToken cancellationToken)
        {
            try
            {
                // Registers, once per handler, the callback that sends an acknowledgement when the
                // archive session closes.
                if (Interlocked.Exchange(ref _uploadEndedSubscribed, 1) == 0)
                {
                    _processor.Closed(OnUploadEnded);
                }

                var uploadStatus = await _processor.UploadEpisodeAsync(
                    command.EpisodeId,
                    framesEnumerator,
                    cancellationToken);
                // The buffer is removed before the status is sent, on success and on every failure
                // path.
                await _persistenceHelper.RemoveBufferAsync(command.UploadId);
                await SendUploadCompleteMessage(command.UploadId, uploadStatus);
            }
            catch (WebSocketException)
            {
                // After a WebSocket failure, the buffer is cleaned up but no status message is
                // attempted.
                await _persistenceHelper.RemoveBufferAsync(command.UploadId);
            }
            catch (Exception)
            {
                await _persistenceHelper.RemoveBufferAsync(command.UploadId);
                // Any other exception is reported to the client as UnknownError.
                await SendUploadCompleteMessage(command.UploadId, ArchiveEpisodeUploadStatus.UnknownError);
            }
        }

        private async Task SendUploadCompleteMessage(Guid uploadId,
            ArchiveEpisodeUploadStatus status)
        {
            var response = new ArchiveEpisodeUploadResponse
            {
                UploadId = uploadId,
                UploadStatus = status
            };
            var body = JsonSerializer.Serialize(response);
            var bodyBytes = Encoding.UTF8.GetBytes(body);

            // A new GUID is used because this message is sent on the handler's own initiative and
            // answers no single request.
            var command = new CommandEnvelope(
                Guid.NewGuid(),
                CommandType.ArchiveEpisodeUpload,
                MessageCode.OkWithJsonBody,
                bodyBytes);

            await GetConnection().SendMessageAsync(command);
        }

        private async Task SendAcknowledgeMessage()
        {
            var response = new CommandEnvelope(
                Guid.NewGuid(),
                CommandType.ArchiveEpisodeUpload,
                MessageCode.OkWithEmptyBody,
                Array.Empty<byte>());

            await GetConnection().SendMessageAsync(response);
        }

        /// <summary>
        /// This is async void because it is used as the session's Closed callback. The catch keeps
        /// a send failure from escaping it.
        /// </summary>
        private async void OnUploadEnded()
        {
            try
            {
                await SendAcknowledgeMessage();
            }
            catch (Exception)
            {
                // The connection is unusable, so the acknowledgement cannot be delivered.
            }
        }
    }
}
