/*
 * Streams an archived episode's frames from a SignalR hub and reports a download status on each
 * step. Start subscribes to the connection events, to the caller's cancellation token and to a hub
 * status callback keyed by a per-instance download id, then opens the stream. After a reconnect, a
 * new stream is opened from the timestamp of the last frame received. A manual-reset event holds
 * the retry loop between Reconnecting and Reconnected. Once FinishWithError stores a status, it
 * cancels the internal token source and detaches the handlers, and from then on Status and
 * MoveNextAsync return that status.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;
using ArchiveEpisodesAgent;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.Dtos;
using AutoMapper;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;

namespace AgentCore
{
    internal class EpisodeFrameStream : IArchiveEpisodeStream
    {
        private readonly HubConnection _hubConnection;
        private readonly long _episodeId;
        private readonly ArchiveFramesReceiverParamsDto _receiverParams;
        private readonly int _startIndex;
        private readonly ILogger<EpisodeFrameStream> _logger;
        private readonly IMapper _mapper;

        public EpisodeFrameStream(HubConnection hubConnection, long episodeId,
            ArchiveFramesReceiverParamsDto receiverParams, int startIndex, ILogger<EpisodeFrameStream> logger,
            IMapper mapper)
        {
            _hubConnection = hubConnection;
            _episodeId = episodeId;
            _receiverParams = receiverParams;
            _startIndex = startIndex;
            _logger = logger;
            _mapper = mapper;
            // The id goes with every stream request and is compared in OnDownloadStatusReceived,
            // so status messages meant for other downloads are ignored.
            _downloadId = Guid.NewGuid();
        }

        /// <summary>
        /// Cancelling this source ends every stream this instance opened and makes
        /// TryMoveNextFrameAsync return false.
        /// </summary>
        private readonly System.Threading.CancellationTokenSource _cancellationTokenSource = new();
        /// <summary>
        /// Starts unsignaled. Start and OnReconnected set it, and OnReconnecting resets it; the
        /// retry loop waits on it after a failed read.
        /// </summary>
        private readonly System.Threading.ManualResetEvent _downloadAllowedEvent = new(false);

        /// <summary>
        /// Updated after each received frame and sent as the start time whenever the stream is
        /// reopened, so a reconnect resumes from the last frame seen.
        /// </summary>
        private System.DateTime _lastFrameTime = System.DateTime.MinValue;

        private System.Collections.Generic.IAsyncEnumerator<ArchiveEpisodesAgent.Dtos.RawFrameWrapperDto>?
            _framesEnumerator;

        private System.Threading.CancellationTokenRegistration _cancellationRegistration;

        private readonly System.Guid _downloadId;
        /// <summary>
        /// Null while the download runs; once set, it takes precedence over _endOfEpisode in both
        /// Status and MoveNextAsync.
        /// </summary>
        private System.Nullable<ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus> _finishedStatus;
        private bool _endOfEpisode;
        private System.IDisposable? _statusSubscription;

        public Gardalor.RealTimeFrameProviding.RawFrameWrapper? Current
        {
            get
            {
                if (_framesEnumerator == null)
                    return null;
                var frameDto = _framesEnumerator.Current;
                // Each read maps the enumerator's current DTO again.
                return _mapper.Map<RawFrameWrapper>(frameDto);
            }
        }

        public ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus Status
        {
            get
            {
                if (_finishedStatus != null)
                    return _finishedStatus.Value;
                // Reports InProcess until MoveNextAsync has seen the end of the stream, including
                // before Start is called.
                return !_endOfEpisode
                    ? ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus.InProcess
                    : ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus.EndOfEpisode;
            }
        }

        /// <summary>
        /// Handlers and the hub callback are registered before the stream opens. The event is set
        /// last, so the retry loop is released only once an enumerator exists. An already-cancelled
        /// token runs OnCancellationRequested at once during registration.
        /// </summary>
        public void Start(System.Threading.CancellationToken cancellationToken)
        {
            // Initialize connection closure handlers
            _hubConnection.Reconnecting += OnReconnecting;
            _hubConnection.Closed += OnClosed;
            _hubConnection.Reconnected += OnReconnected;

            // Allow cancellation externally
            _cancellationRegistration = cancellationToken.Register(OnCancellationRequested);

            // The returned subscription is disposed in Unsubscribe, which removes this handler for
            // the hub method.
            _statusSubscription = _hubConnection.On<Guid, ArchiveEpisodeDownloadStatus>("SendDownloadStatusAsync", OnDownloadStatusReceived);

            // Start frames loading
            StartFramesStream();

            // Let other tasks get frames
            _downloadAllowedEvent.Set();
        }

        private void OnDownloadStatusReceived(Guid downloadId, ArchiveEpisodeDownloadStatus downloadErrorStatus)
        {
            if (downloadId != _downloadId)
                return;

            // Any status received for this download finishes it; a zero or EndOfEpisode value
            // makes FinishWithError throw inside this hub callback.
            FinishWithError(downloadErrorStatus);
        }

        public async System.Threading.Tasks.Task<ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus>
            MoveNextAsync()
        {
            if (_finishedStatus != null)
                return _finishedStatus.Value;
            if (_endOfEpisode)
                return ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus.EndOfEpisode;

            // Initialize enumerator
            if (_framesEnumerator == null)
                StartFramesStream();

            // False can mean either that the server completed the stream or that the internal
            // token was cancelled while waiting; the next check tells these apart.
            var hasNext = await TryMoveNextFrameAsync();

            // A finish that happened during the read, such as cancellation, a closed connection or
            // a server error, outranks hasNext.
            if (_finishedStatus != null)
                return _finishedStatus.Value;

            if (hasNext)
            {
                _lastFrameTime = _framesEnumerator!.Current.Timestamp;
                return ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus.InProcess;
            }

            // Reaching the end is sticky and detaches the handlers, but the internal token source
            // is not cancelled.
            _endOfEpisode = true;
            Unsubscribe();
            return ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus.EndOfEpisode;
        }

        private async System.Threading.Tasks.Task<bool> TryMoveNextFrameAsync()
        {
            // A hub error on the stream finishes the download. Other errors are logged and retried
            // rather than thrown; the loop ends only on a result or cancellation.
            while (true)
            {
                if (_cancellationTokenSource.IsCancellationRequested)
                    return false;

                try
                {
                    // The field is read on every iteration, so after OnReconnected replaces the
                    // enumerator, the next attempt uses the new stream.
                    return await _framesEnumerator!.MoveNextAsync();
                }
                catch (Microsoft.AspNetCore.SignalR.HubException exception)
                {
                    _logger.LogError(exception, "Could not receive next frame");
                    // The token is now cancelled, so WaitAny returns at once and the next
                    // iteration returns false, and MoveNextAsync then returns UnknownError.
                    FinishWithError(ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus.UnknownError);
                }
                catch (Exception exception)
                {
                    // The loop then blocks the calling thread until cancellation or the event is
                    // signaled. If the connection is up and the event is already set, it retries
                    // at once on the same enumerator.
                    _logger.LogError(exception, "Could not receive next frame");
                }

                // Going into suspended state when it is possible
                System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] {_cancellationTokenSource.Token.WaitHandle, _downloadAllowedEvent});
            }
        }

        /// <summary>
        /// With the event reset, a failing read waits until Reconnected or cancellation instead of
        /// retrying in a tight loop.
        /// </summary>
        private System.Threading.Tasks.Task OnReconnecting(System.Exception exception)
        {
            // Remove access to frames loading while downloading is not possible
            _downloadAllowedEvent.Reset();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Reopens the stream with the same download id and start index, from _lastFrameTime, and
        /// replaces the enumerator the read loop uses.
        /// </summary>
        private System.Threading.Tasks.Task OnReconnected(string connectionId = null)
        {
            // Continue frames loading
            StartFramesStream();

            // Let other tasks get frames
            _downloadAllowedEvent.Set();

            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// A closed connection ends the download as ConnectionLost, unless Unsubscribe has already
        /// removed this handler.
        /// </summary>
        private System.Threading.Tasks.Task OnClosed(System.Exception exception)
        {
            FinishWithError(ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus.ConnectionLost);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void StartFramesStream()
        {
            _logger.LogInformation($"Continuing download of episode {_episodeId} from time {_lastFrameTime}");

            // The internal token is passed to both the stream call and the enumerator, so
            // CancelDownload ends it from either side.
            var frames = _hubConnection.StreamAsync<RawFrameWrapperDto>("DownloadArchiveEpisode", _downloadId,
                _episodeId, _lastFrameTime, _receiverParams, _startIndex, _cancellationTokenSource.Token);

            // Replace existing enumerator with a new one
            _framesEnumerator = frames.GetAsyncEnumerator(_cancellationTokenSource.Token);
        }

        private void FinishWithError(ArchiveEpisodeDownloadStatus downloadErrorStatus)
        {
            // The zero value and EndOfEpisode are not finishing statuses; the end of an episode is
            // recorded only by MoveNextAsync.
            if (downloadErrorStatus == 0 ||
                downloadErrorStatus == ArchiveEpisodeDownloadStatus.EndOfEpisode)
            {
                throw new ArgumentOutOfRangeException(nameof(downloadErrorStatus),
                    $"Finishing download status cannot be \"{downloadErrorStatus}\"");
            }

            _logger.LogInformation($"Archive episode download finished with error: {downloadErrorStatus}");

            // Stored before cancelling, so a read loop woken by the cancelled token already sees
            // this status when MoveNextAsync checks it.
            _finishedStatus = downloadErrorStatus;

            CancelDownload();

            Unsubscribe();
        }

        private void CancelDownload()
        {
            // A second finish skips Cancel. Cancel throws AggregateException when a registered
            // callback throws, and that exception is swallowed here.
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    _cancellationTokenSource.Cancel();
                }
                catch (AggregateException)
                {
                }
            }
        }

        private void Unsubscribe()
        {
            // Runs both at a natural end and at every finish; removing an event handler that is no
            // longer attached has no effect.
            _statusSubscription?.Dispose();

            _cancellationRegistration.Unregister();
            _hubConnection.Reconnecting -= OnReconnecting;
            _hubConnection.Reconnected -= OnReconnected;
            _hubConnection.Closed -= OnClosed;
        }

        /// <summary>
        /// Runs when the caller's token passed to Start is cancelled.
        /// </summary>
        private void OnCancellationRequested() =>
            FinishWithError(ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus.DownloadCancelled);
    }
}
