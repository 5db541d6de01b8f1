/*
 * Handles upload commands. StartUpload registers a frames enumerator under the upload ID in the
 * shared generator. A long-running task then feeds that enumerator to the archive service, while
 * frames and the EndOfArchive marker are pushed into the generator under the same ID. When the
 * upload ends, the enumerator is removed and the result is sent as an unsolicited response. Every
 * upload started by one instance shares a single cancellation source, which ReleaseAsync cancels.
 */
#nullable enable

using System;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets.DTO;
using ArchiveEpisodesAgent.WebSockets.Exceptions;
using ArchiveEpisodesAgent.WebSockets.Frames;

namespace ArchiveEpisodesAgent.WebSockets.CommandProcessors
{
    internal class ArchiveEpisodeUploadCommandProcessor : BaseCommandProcessor<ArchiveEpisodeUploadCommand>
    {
        private readonly IArchiveServiceConnection _archiveServiceConnection;
        private readonly IFramesEnumeratorsGenerator _framesEnumeratorsGenerator;
        /// <summary>
        /// Created on the first start and shared by all later uploads. After a release it is null
        /// again, so the next start gets a new source.
        /// </summary>
        private CancellationTokenSource? _uploadCts;
        /// <summary>
        /// Flag set to 1 with Interlocked.Exchange so the package-uploaded handler is attached
        /// once, even when uploads start concurrently.
        /// </summary>
        private int _packageHandlerSubscribed;

        public ArchiveEpisodeUploadCommandProcessor
        (
            IConnectionController connectionController,
            ICommandResponseFactory commandResponseFactory,
            IArchiveServiceConnection archiveServiceConnection,
            IFramesEnumeratorsGenerator framesEnumeratorsGenerator
        ) : base(connectionController,
            commandResponseFactory)
        {
            _archiveServiceConnection = archiveServiceConnection;
            _framesEnumeratorsGenerator = framesEnumeratorsGenerator;
        }

        public override Task ReleaseAsync()
        {
            // Cancels every upload still running from this instance before the base release runs.
            _uploadCts?.Cancel();
            _uploadCts?.Dispose();
            _uploadCts = null;
            return base.ReleaseAsync();
        }

        protected override async Task ProcessCommandAsync(ArchiveEpisodeUploadCommand command)
        {
            // False means StartUploadAsync already sent an error, so no Ok is sent after it.
            bool needSendOkResponse;

            switch (command.MessageCode)
            {
                case ArchiveEpisodeUploadMessageCode.StartUpload:
                    needSendOkResponse = await StartUploadAsync(command);
                    break;

                case ArchiveEpisodeUploadMessageCode.EndOfArchive:
                    needSendOkResponse = true;
                    // The marker goes through the same push path as data frames, so the upload's
                    // enumerator sees the end of the stream in order.
                    await _framesEnumeratorsGenerator.PushFrame(command.UploadId, new EndOfArchiveFrame());
                    break;

                default:
                    var errorResponse = CommandResponseFactory.CreateError($"Unknown message code: {command.MessageCode}", command);
                    await ConnectionController.SendCommandResponseAsync(errorResponse);
                    return;
            }

            if (!needSendOkResponse)
                return;

            var response = new CommandResponse(command.RequestId, command.CommandType, MessageCode.OkWithEmptyBody);
            await ConnectionController.SendCommandResponseAsync(response);
        }

        private async Task<bool> StartUploadAsync(ArchiveEpisodeUploadCommand command)
        {
            try
            {
                _uploadCts ??= new CancellationTokenSource();
                var uploadToken = _uploadCts.Token;
                // A duplicate upload ID ends up in the catch below. In that case no task starts
                // and no cancellation token is consumed.
                var framesEnumerator = _framesEnumeratorsGenerator.CreateFramesEnumerator(command.UploadId);
                // The outer task is started but never awaited, so the Ok response goes out as soon
                // as the upload is launched. LongRunning affects only the start of the delegate.
                // The inner async method handles its own failures.
                var task = new Task<Task>(() => StartUploadInternalAsync(command, framesEnumerator, uploadToken),
                    TaskCreationOptions.LongRunning);
                task.Start();

                return true;
            }
            catch (FramesEnumeratorAlreadyExistsException)
            {
                var errorResponse = CommandResponseFactory.CreateError($"Upload with ID {command.UploadId} already exists", command);
                await ConnectionController.SendCommandResponseAsync(errorResponse);

                return false;
            }
        }

        private async Task StartUploadInternalAsync
        (
            ArchiveEpisodeUploadCommand command,
            IFramesEnumerator framesEnumerator,
            CancellationToken cancellationToken
        )
        {
            try
            {
                // Exchange returns the old value, so only the first caller sees 0 and subscribes.
                if (Interlocked.Exchange(ref _packageHandlerSubscribed, 1) == 0)
                {
                    // The handler is attached here and is not detached in this code. Each
                    // successful package sends one empty Ok to the client.
                    _archiveServiceConnection.FramesPackageSuccessfullyUploaded += async () =>
                    {
                        try
                        {
                            await SendFramesPackageUploadStatusAsync();
                        }
                        catch (Exception)
                        {
                            // The connection is unusable, so the acknowledgement cannot be delivered.
                        }
                    };
                }
                var uploadResult = await _archiveServiceConnection.UploadArchiveEpisodeAsync(command.EpisodeId, framesEnumerator, cancellationToken);
                // The enumerator is removed in every outcome, which frees the upload ID for reuse.
                await _framesEnumeratorsGenerator.TryRemoveEnumeratorAsync(command.UploadId);

                await SendUploadResultAsync(command.UploadId, uploadResult);
            }
            catch (System.Net.WebSockets.WebSocketException)
            {
                // After a WebSocket failure only the enumerator is released, and no result is
                // sent.
                await _framesEnumeratorsGenerator.TryRemoveEnumeratorAsync(command.UploadId);
            }
            catch (Exception)
            {
                // Any other exception is reported to the client as UnknownError once the
                // enumerator is gone.
                await _framesEnumeratorsGenerator.TryRemoveEnumeratorAsync(command.UploadId);
                await SendUploadResultAsync(command.UploadId, ArchiveEpisodeUploadStatus.UnknownError);
            }
        }

        private async Task SendUploadResultAsync(Guid uploadId, ArchiveEpisodeUploadStatus uploadStatus)
        {
            var dto = new ArchiveEpisodeUploadResponse
            {
                UploadId = uploadId,
                UploadStatus = uploadStatus
            };

            var responseJson = JsonSerializer.Serialize(dto);
            var bodyBytes = Encoding.UTF8.GetBytes(responseJson);
            // A fresh request ID is used because this response answers no pending request.
            var response = new CommandResponse(Guid.NewGuid(), CommandType.ArchiveEpisodeUpload, MessageCode.OkWithJsonBody, bodyBytes);
            await ConnectionController.SendCommandResponseAsync(response);
        }

        /// <summary>
        /// Acknowledges one uploaded package with an empty Ok response.
        /// </summary>
        private async Task SendFramesPackageUploadStatusAsync()
        {
            var response = new CommandResponse(Guid.NewGuid(), CommandType.ArchiveEpisodeUpload, MessageCode.OkWithEmptyBody, Array.Empty<byte>());
            await ConnectionController.SendCommandResponseAsync(response);
        }
    }
}
