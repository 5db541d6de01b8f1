/*
 * Streams one episode's frames to the archive server over SignalR. UploadEpisodeAsync pulls frames
 * lazily from framesEnumerator through an async iterator and converts each to a DTO. It sends each
 * DTO with StreamFrameAsync and awaits the send before pulling the next frame.
 * FramesPackageSuccessfullyUploaded is raised only after the whole sequence has been sent.
 * Cancellation is checked between frames and maps to UploadPaused. Any other exception becomes
 * UnknownError, so failures come back as a status value instead of propagating.
 */
using ArchiveEpisodesAgent.ArchiveEpisodes.Extensions;
using ArchiveEpisodesAgent.Dtos;
using Microsoft.AspNetCore.SignalR.Client;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    internal partial class SignalrArchiveEpisodeUploader
    {
        public event Action FramesPackageSuccessfullyUploaded;

        public async Task<ArchiveEpisodeUploadStatus> UploadEpisodeAsync(CancellationToken cancellationToken)
        {
            try
            {
                await foreach (var rawFrameWrapperDto in EnumerateFramesLoadedFromLocalServerAsync(cancellationToken))
                {
                    await archiveServerConnection.StreamFrameAsync(rawFrameWrapperDto);
                }

                await OnFramesPackageWasSuccessfullyUploaded();
                return ArchiveEpisodeUploadStatus.SuccessfullyUploaded;
            }
            catch (Exception exception) when (exception is OperationCanceledException || cancellationToken.IsCancellationRequested)
            {
                Log.Information($"{nameof(UploadEpisodeAsync)} was cancelled by timeout.");
                return ArchiveEpisodeUploadStatus.UploadPaused;
            }
            catch (Exception exception)
            {
                Log.Error(exception, $"{nameof(UploadEpisodeAsync)} : {exception.Message}");
                return ArchiveEpisodeUploadStatus.UnknownError;
            }
        }

        private async IAsyncEnumerable<RawFrameWrapperDto> EnumerateFramesLoadedFromLocalServerAsync(  
            CancellationToken cancellationToken)
        {
            while (await framesEnumerator.MoveToNextFrameAsync())
            {
                cancellationToken.ThrowIfCancellationRequested();

                var rawFrameWrapper = framesEnumerator.CurrentFrame;
                var rawFrameWrapperDto = rawFrameWrapper.FrameWrapper();

                yield return rawFrameWrapperDto;
            }
        }

        private Task OnFramesPackageWasSuccessfullyUploaded()
        {
            FramesPackageSuccessfullyUploaded?.Invoke();
            return Task.CompletedTask;
        }
    }
}
