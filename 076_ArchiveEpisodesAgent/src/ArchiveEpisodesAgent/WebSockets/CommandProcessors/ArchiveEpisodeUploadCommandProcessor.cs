/*
 * Handles upload commands. A start command creates one uploader per UploadId under a lock and
 * launches an unawaited frame pump, which sends each enumerated frame to the hub through
 * "UploadFrame". A continuation removes the uploader when the pump ends, so the UploadId becomes
 * usable again. A start for an UploadId already in the map is answered with BadID. The pump ends
 * by reporting the first non-OK status through "ArchiveEpisodeUploadResponse". After a
 * cancellation-like send failure it reconnects, restarts the episode upload and resends the frame.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets.DTO;

namespace ArchiveEpisodesAgent.WebSockets.CommandProcessors
{
    internal class ArchiveEpisodeUploadCommandProcessor : BaseCommandProcessor<ArchiveEpisodeUploadCommand>
    {
        public override Task ReleaseAsync()
        {
            // Clearing only drops map entries. Pumps already running keep going, and their later
            // removal finds nothing to remove.
            Uploaders.Clear();
            
            return Task.CompletedTask;
        }

        private async Task<bool> SaveToTheArchiveServerAsync(ArchiveEpisodeUploadCommand command)
        {
            var uploaders = this.uploaders;
            var framesEnumerator = this.framesEnumerator;
            // With CancellationToken.None the pump loop exits only at the break on a non-OK status
            // or when an exception escapes its catch block.
            var cancellationToken = CancellationToken.None;
            
            var episodeId = command.EpisodeId;
            
            var uploaderExists = false;
            var uploadId = command.UploadId;

            SignalrArchiveEpisodeUploader uploader;
            // Checking and inserting under one lock on the map makes sure two start commands with
            // the same UploadId cannot both start a pump.
            lock (uploaders)
            {
                uploaderExists = uploaders.ContainsKey(uploadId);
                if (!uploaderExists)
                {
                    var sl = (SignalrArchiveServiceEpisodesServicesFactory)libraryService.LibraryServicesFactory;
                    uploader =
                        sl.CreateUploader(ltaConnection, episodeId, framesEnumerator);
                    uploaders.TryAdd(uploadId, uploader);

                    // The pump is not awaited, so this method returns while frames are still being
                    // sent.
                    var task = UploadFramesAsync(command, framesEnumerator, cancellationToken);

                    // The continuation runs whether the pump completes or faults, so the UploadId
                    // is always released afterwards.
                    _ = task.ContinueWith(
                        async t => await RemoveUploader(command),
                        TaskContinuationOptions.None);
                }
            }

            // True means the UploadId was already in use and nothing new was started.
            return uploaderExists;
        }

        private async Task UploadFramesAsync(
            ArchiveEpisodeUploadCommand command,
            IFramesEnumerator framesEnumerator,
            CancellationToken cancellationToken)
        {
            var uploadId = command.UploadId;
            while (!cancellationToken.IsCancellationRequested)
            {
                var uploadStatus = await framesEnumerator.MoveToNextFrameAsync();
                // Any status other than OK ends the upload: it is reported to the hub, and the
                // loop exits.
                if (uploadStatus != ArchiveEpisodeUploadStatus.OK)
                {
                    var response = new ArchiveEpisodeUploadResponse
                    {
                        UploadId = uploadId,
                        UploadStatus = uploadStatus
                    };

                    await SendArchiveEpisodeUploadResponseToTheArchiveServerAsync(response);
                    break;
                }

                var currentFrame = framesEnumerator.CurrentFrame;
                try
                    {
                        await ltaConnection.InvokeAsync(
                            "UploadFrame",
                            uploadId,
                            currentFrame);
                    }
                    catch (Exception e)
                    {
                        var exceptionText = e.ToString();
                        // Only failures whose text contains "A task was canceled" trigger
                        // recovery. A new connection replaces ltaConnection, StartUploadEpisode is
                        // invoked again with the same ids and start point, and the failed frame is
                        // resent once. Any other error is logged and the loop moves on, so that
                        // frame is not sent again.
                        var x = exceptionText.Contains("A task was canceled");

                        if (x)
                        {
                            // A failure inside this recovery is not caught; it faults the pump,
                            // and the continuation then removes the uploader.
                            ltaConnection = await libraryService.ConnectionFactory
                                .CreateConnection(libraryService.UriBase,
                                    libraryService.BasicAuthToken)
                                .BeginConnectAsync();

                            await ltaConnection.InvokeAsync(
                                "StartUploadEpisode",
                                command.EpisodeId,
                                command.UploadId,
                                framesEnumerator.ArchiveStartTimePoint
                                );

                            await ltaConnection.InvokeAsync(
                                "UploadFrame",
                                uploadId,
                                currentFrame);
                        }
                        else
                        {
                            Console.WriteLine($"Exception: {e}");
                        }
                    }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "IDisposableAnalyzers.Correctness",
            "IDISP003:Dispose previous before re-assigning",
            Justification = "... Упомянутый здесь uploader.StartUpload ..."
        )]
        protected override async Task ProcessCommandAsync(
            ArchiveEpisodeUploadCommand command
        )
        {
            // Only the start code is handled; any other message code throws.
            switch (command.MessageCode)
            {
                case ArchiveEpisodeUploadMessageCode.StartUploadEpisodeToTheArchiveServer:
                {
                    // x is true when the UploadId was already registered; the reply is then BadID
                    // and no second pump starts.
                    var x = await SaveToTheArchiveServerAsync(command);
                    if (x)
                    {
                        await SendArchiveEpisodeUploadResponseToTheArchiveServerAsync(
                            new ArchiveEpisodeUploadResponse
                            {
                                UploadId = command.UploadId,
                                UploadStatus = ArchiveEpisodeUploadStatus.BadID
                            }
                        );
                        break;
                    }

                    break;
                }

                default:
                    throw new Exception("Неизвестный код для UploadArchiveEpisodeCommand.");
            }
        }

        private async Task RemoveUploader(ArchiveEpisodeUploadCommand command)
        {
            // A missing key, as after ReleaseAsync cleared the map, is not an error; TryRemove
            // simply returns false.
            var uploaderExists = uploaders.TryRemove(
                command.UploadId,
                out _
            );
        }

        private async Task SendArchiveEpisodeUploadResponseToTheArchiveServerAsync(
            ArchiveEpisodeUploadResponse response
        )
        {
            // Sends over whatever ltaConnection currently holds, including a connection the pump
            // created during recovery.
            await ltaConnection.InvokeAsync(
                "ArchiveEpisodeUploadResponse",
                response
            );
        }
    }
}
