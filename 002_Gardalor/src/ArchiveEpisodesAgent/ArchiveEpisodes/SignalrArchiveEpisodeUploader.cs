/*
 * Uploads one episode to a SignalR hub as a single invocation whose argument is a lazily produced
 * frame stream. UploadEpisodeAsync registers a cancellation callback, a per-package acknowledgment
 * handler and a Closed handler. It then starts ContinueUploadAsync in the background and awaits a
 * shared TaskCompletionSource. That source is completed by the hub's returned status, the caller's
 * token or the connection closing. Frames are pulled from the IFramesEnumerator only as the hub
 * consumes the stream. Once a result exists, the internal token stops the stream and the handlers
 * are removed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Gardalor.Archiving;
using ArchiveEpisodesAgent.Dtos;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Gardalor.RealTimeFrameProviding;

#nullable enable
namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    class SignalrArchiveEpisodeUploader
    {
        private const string UploadArchiveEpisodeMethodName = "UploadArchiveEpisode";
        private const string SendFramesPackageUploadStatus = "SendFramesPackageUploadStatus";
        private readonly HubConnection _connection;
        private readonly long _episodeId;
        private readonly IFramesEnumerator _framesEnumerator;
        private readonly ILogger<SignalrArchiveEpisodeUploader> _logger;
        private readonly IMapper _mapper;

        
        private IDisposable? _receiveFramesPackageUploadStatusSubscription;
        /// <summary>
        /// Cancelled once the result is known. This stops GetRemainingFramesStream and keeps
        /// ContinueUploadAsync from completing the result a second time.
        /// </summary>
        private readonly CancellationTokenSource _uploadCts = new CancellationTokenSource();
        private readonly TaskCompletionSource<ArchiveEpisodeUploadStatus> _episodeUploadCompletionSource = 
            new TaskCompletionSource<ArchiveEpisodeUploadStatus>();

        /// <summary>
        /// Raised with no arguments each time the hub calls SendFramesPackageUploadStatus.
        /// </summary>
        public event Action? FramesPackageSuccessfullyUploaded;

        public SignalrArchiveEpisodeUploader(
            HubConnection connection,
            long episodeId,
            IFramesEnumerator framesEnumerator,
            ILogger<SignalrArchiveEpisodeUploader> logger,
            IMapper mapper
            )
        {
            _logger = logger;
            _mapper = mapper;
            _connection = connection;
            _episodeId = episodeId;
            _framesEnumerator = framesEnumerator;
        }

        public async Task<ArchiveEpisodeUploadStatus> UploadEpisodeAsync(CancellationToken cancellationToken)
        {
            var taskCancelledSubscription = cancellationToken.Register(
                    () =>
                    {
                        // Caller cancellation is reported as UploadPaused rather than as an error.
                        _episodeUploadCompletionSource.SetResult(ArchiveEpisodeUploadStatus.UploadPaused);
                    });

            _receiveFramesPackageUploadStatusSubscription = _connection
                .On(SendFramesPackageUploadStatus, () => FramesPackageSuccessfullyUploaded?.Invoke());

            _connection.Closed += ProcessConnectionClosedAsync;

            var result = await UploadEpisodeInternalAsync();
            // Cancelling here ends the frame stream at its next step and marks the upload as
            // settled for ContinueUploadAsync.
            if (!_uploadCts.IsCancellationRequested)
                _uploadCts.Cancel();

            _receiveFramesPackageUploadStatusSubscription.Dispose();
            taskCancelledSubscription.Unregister();
            _connection.Closed -= ProcessConnectionClosedAsync;

            return result;
        }

        private Task<ArchiveEpisodeUploadStatus> UploadEpisodeInternalAsync()
        {
            // Runs on the thread pool without being awaited; its outcome reaches the caller only
            // through the completion source.
            _ = Task.Run(async () => await ContinueUploadAsync(_connection.ConnectionId));
            return _episodeUploadCompletionSource.Task;
        }

        private async Task ContinueUploadAsync(string? connectionId)
        {
            var framesStream = GetRemainingFramesStream(_uploadCts.Token);
            // Stays UnknownError when the invocation throws.
            var uploadStatus = ArchiveEpisodeUploadStatus.UnknownError;
            try
            {
                // The invocation itself is not cancellable. Stopping is done through the frame
                // stream's token instead.
                uploadStatus = await _connection
                    .InvokeAsync<ArchiveEpisodeUploadStatus>(
                        UploadArchiveEpisodeMethodName,
                        _episodeId,
                        framesStream,
                        CancellationToken.None
                        );
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Error sending a fragment {_episodeId} To save in a long-term archive");
            }

            if(!_uploadCts.IsCancellationRequested)
                _episodeUploadCompletionSource.SetResult(uploadStatus);
        }

        private Task ProcessConnectionClosedAsync(Exception? ex)
        {
            _episodeUploadCompletionSource.SetResult(ArchiveEpisodeUploadStatus.UnknownError);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The EnumeratorCancellation attribute combines this token with any token passed to
        /// GetAsyncEnumerator. Yielding stops when the token is cancelled or the enumerator has no
        /// more frames.
        /// </summary>
        async IAsyncEnumerable<RawFrameWrapperDto> GetRemainingFramesStream(
            [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken)
        {
            using var _ = _logger.BeginScope("GetRemainingFramesStream");
            while (!cancellationToken.IsCancellationRequested && await _framesEnumerator.MoveToNextFrameAsync())
            {
                var frame = _framesEnumerator.CurrentFrame;
                yield return _mapper.Map<RawFrameWrapperDto>(frame);
                // Assumes CurrentFrame is non-null whenever MoveToNextFrameAsync returned true.
                Console.WriteLine($"Sent frame: {frame!.TimeStamp}");
            }
        }
    }
}
