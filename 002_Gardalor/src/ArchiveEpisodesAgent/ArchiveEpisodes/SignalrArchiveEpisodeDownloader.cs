/*
 * Pulls an archive episode from a SignalR hub as a resumable stream and hands it out one frame at
 * a time. StartDownload hooks the connection's lifecycle events, the caller's token and a server
 * status callback, then opens the first stream. Callers then loop on MoveToNextFrameAsync and read
 * CurrentFrame. After a reconnect, the stream is reopened from the timestamp of the last frame
 * received, with the same download id sent on every request. A stop from cancellation, a server
 * status, a closed connection or a hub error goes through FinishDownloadWithStatus. The normal end
 * of the stream only sets the end-of-episode flag and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Gardalor.Archiving;
using ArchiveEpisodesAgent.Dtos;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Gardalor.RealTimeFrameProviding;

#nullable enable
namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    class SignalrArchiveEpisodeDownloader : IArchiveEpisodeDownloadFramesEnumerator
    {
        private const string DownloadArchiveEpisodeMethodName = "DownloadArchiveEpisode";
        private const string SendDownloadStatusMethodName = "SendDownloadStatusAsync";
        private readonly HubConnection _connection;
        private readonly long _episodeId;
        private readonly ArchiveFramesReceiverParamsDto _archiveReceiverParamsDto;
        private readonly int _bufferedReadPortion;
        private readonly ILogger<SignalrArchiveEpisodeDownloader> _logger;
        private readonly IMapper _mapper;
        /// <summary>
        /// Generated once per instance and sent with every stream request; incoming status messages
        /// with any other id are ignored.
        /// </summary>
        private readonly Guid _downloadId;

        /// <summary>
        /// Cancels the current hub stream and ends the retry loop; it is never reset, so once
        /// cancelled this instance cannot download again.
        /// </summary>
        private readonly CancellationTokenSource _internalDownloadCts = new CancellationTokenSource();
        /// <summary>
        /// Set while a usable stream exists and reset while reconnecting, so the retry loop waits
        /// until OnReconnectedAsync has opened a new stream.
        /// </summary>
        private readonly ManualResetEvent _connectionReadyEvent = new ManualResetEvent(false);

        private IAsyncEnumerator<RawFrameWrapperDto>? _downloadedFramesEnumerator;
        private CancellationTokenRegistration _externalCancellationTokenSubscription;
        /// <summary>
        /// Null until a stop status arrives; once set, it wins over the end-of-episode flag in both
        /// CurrentStatus and MoveToNextFrameAsync.
        /// </summary>
        private ArchiveEpisodeDownloadStatus? _downloadErrorStatus;
        private bool _isEndOfEpisode;
        /// <summary>
        /// Starts at DateTime.MinValue and is updated after each received frame; every newly opened
        /// stream asks the hub to continue from this value.
        /// </summary>
        private DateTime _lastReceivedFrameTimestamp = DateTime.MinValue;
        private IDisposable? _receiveDownloadStatusSubscription;

        public SignalrArchiveEpisodeDownloader(
            HubConnection connection,
            long episodeId,
            ArchiveFramesReceiverParamsDto archiveReceiverParamsDto,
            int bufferedReadPortion,
            ILogger<SignalrArchiveEpisodeDownloader> logger,
            IMapper mapper
            )
        {
            _connection = connection;
            _episodeId = episodeId;
            _archiveReceiverParamsDto = archiveReceiverParamsDto;
            _bufferedReadPortion = bufferedReadPortion;
            _logger = logger;
            _mapper = mapper;
            _downloadId = Guid.NewGuid();
        }

        /// <summary>
        /// Maps the DTO again on each read and is null until a stream has been opened.
        /// </summary>
        public RawFrameWrapper? CurrentFrame => _downloadedFramesEnumerator == null ?
            null :
            _mapper.Map<RawFrameWrapper>(_downloadedFramesEnumerator.Current);

        public ArchiveEpisodeDownloadStatus CurrentStatus
        {
            get
            {
                if (_downloadErrorStatus != null)
                    return _downloadErrorStatus.Value;
                return _isEndOfEpisode ? ArchiveEpisodeDownloadStatus.EndOfEpisode : ArchiveEpisodeDownloadStatus.InProcess;
            }
        }

        public void StartDownload(CancellationToken cancellationToken)
        {
            _connection.Reconnecting += OnReconnectingAsync;
            _connection.Closed += OnConnectionClosedAsync;
            _connection.Reconnected += OnReconnectedAsync;

            // Cancelling the caller's token ends the download with DownloadCancelled, which also
            // cancels the internal token and removes all handlers.
            _externalCancellationTokenSubscription = cancellationToken
                .Register(() => FinishDownloadWithStatus(ArchiveEpisodeDownloadStatus.DownloadCancelled));

            _receiveDownloadStatusSubscription = _connection
                .On<Guid, ArchiveEpisodeDownloadStatus>(SendDownloadStatusMethodName, OnDownloadStatusReceived);

            // The stream is opened before the ready event is set, so a waiting retry loop never
            // wakes without an enumerator.
            ContinueDownload();
            _connectionReadyEvent.Set();
        }

        private void OnDownloadStatusReceived(Guid downloadId, ArchiveEpisodeDownloadStatus downloadStatus)
        {
            // Вероятность отмены чужого скачивания практически отсутствует
            if (downloadId != _downloadId)
                return;
            // Any status for this download is treated as final; InProcess or EndOfEpisode would
            // make FinishDownloadWithStatus throw here on the SignalR callback.
            FinishDownloadWithStatus(downloadStatus);
        }

        /// <summary>
        /// Checks run in a fixed order: a recorded stop status first, then end of episode, then a
        /// read from the stream.
        /// </summary>
        public async Task<ArchiveEpisodeDownloadStatus> MoveToNextFrameAsync()
        {
            if (_downloadErrorStatus != null)
                return _downloadErrorStatus.Value;

            if (_isEndOfEpisode)
                return ArchiveEpisodeDownloadStatus.EndOfEpisode;

            // This opens the stream lazily only when StartDownload was not called; in that case no
            // reconnect, close or status handlers are registered.
            if (_downloadedFramesEnumerator == null)
            {
                ContinueDownload();
            }
            var hasNextFrame = await WaitForNextFrameOrErrorAsync();
            // A handler on another thread may have recorded a stop status while the wait was in
            // progress, so it is checked again before trusting hasNextFrame.
            if (_downloadErrorStatus != null)
                return _downloadErrorStatus.Value;

            if (hasNextFrame)
            {
                // For example, if this frame is stamped 12:00:05, a reconnect makes the hub stream
                // again from 12:00:05.
                _lastReceivedFrameTimestamp = _downloadedFramesEnumerator!.Current.Timestamp;
                return ArchiveEpisodeDownloadStatus.InProcess;
            }

            // The stream ended normally. The internal token is left uncancelled, and only the
            // subscriptions are removed.
            _isEndOfEpisode = true;
            UnsubscribeFromSignalrAndCancellationToken();
            return ArchiveEpisodeDownloadStatus.EndOfEpisode;
        }

        /// <summary>
        /// Returns false once the internal token is cancelled. A hub error on the stream finishes the
        /// download. On any other receive error it logs and
        /// blocks until the connection is ready again or the download is cancelled, then retries on
        /// the enumerator that is current at that point.
        /// </summary>
        private async Task<bool> WaitForNextFrameOrErrorAsync()
        {
            while (true)
            {
                try
                {
                    if (_internalDownloadCts.IsCancellationRequested)
                        return false;
                    return await _downloadedFramesEnumerator!.MoveNextAsync();
                }
                catch (HubException ex)
                {
                    _logger.LogError(ex, "Could not receive next frame");
                    FinishDownloadWithStatus(ArchiveEpisodeDownloadStatus.UnknownError);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Could not receive next frame");
                }
                // Blocks the thread until the internal token is cancelled or the ready event is
                // set. If the event is already set, the loop retries at once on the same
                // enumerator.
                WaitHandle.WaitAny(new WaitHandle[] { _internalDownloadCts.Token.WaitHandle, _connectionReadyEvent });
            }
        }
        /// <summary>
        /// Holds back retries in WaitForNextFrameOrErrorAsync until a new stream exists.
        /// </summary>
        private Task OnReconnectingAsync(Exception? arg)
        {
            _connectionReadyEvent.Reset();
            return Task.CompletedTask;
        }
        /// <summary>
        /// Replaces the broken stream with one resuming from the last frame timestamp before
        /// releasing waiting retries.
        /// </summary>
        private Task OnReconnectedAsync(string? connectionId=null)
        {
            ContinueDownload();
            _connectionReadyEvent.Set();
            return Task.CompletedTask;
        }
        /// <summary>
        /// A closed connection ends the download as ConnectionLost.
        /// </summary>
        private Task OnConnectionClosedAsync(Exception? exception)
        {
            FinishDownloadWithStatus(ArchiveEpisodeDownloadStatus.ConnectionLost);
            return Task.CompletedTask;
        }
        /// <summary>
        /// Each call replaces the enumerator, so the next MoveNextAsync reads from the new stream.
        /// The internal token is passed to both the hub call and the enumerator.
        /// </summary>
        private void ContinueDownload()
        {
            _logger.LogInformation($"Continuing download of episode {_episodeId} from time {_lastReceivedFrameTimestamp}");
            var asyncEnumerable = _connection
                .StreamAsync<RawFrameWrapperDto>(
                    DownloadArchiveEpisodeMethodName,
                    _downloadId,
                    _episodeId,
                    _lastReceivedFrameTimestamp,
                    _archiveReceiverParamsDto,
                    _bufferedReadPortion,
                    _internalDownloadCts.Token
                    );
            _downloadedFramesEnumerator = asyncEnumerable.GetAsyncEnumerator(_internalDownloadCts.Token);
        }

        /// <summary>
        /// Can run more than once: a later call overwrites the recorded status, while cancelling
        /// and unsubscribing again has no further effect.
        /// </summary>
        private void FinishDownloadWithStatus(ArchiveEpisodeDownloadStatus downloadErrorStatus)
        {
            // Ошибок при таких статусах не будет
            if (downloadErrorStatus == ArchiveEpisodeDownloadStatus.InProcess ||
                downloadErrorStatus == ArchiveEpisodeDownloadStatus.EndOfEpisode)
                throw new ArgumentOutOfRangeException(nameof(downloadErrorStatus), $"Finishing download status cannot be \"{downloadErrorStatus}\"");
            _logger.LogInformation($"Archive episode download finished with error: {downloadErrorStatus}");
            _downloadErrorStatus = downloadErrorStatus;
            CancelInternalDownloadIfNeed();
            UnsubscribeFromSignalrAndCancellationToken();
        }

        /// <summary>
        /// Cancel runs the callbacks registered on the token and gathers their exceptions into an
        /// AggregateException, which is swallowed so finishing always completes.
        /// </summary>
        private void CancelInternalDownloadIfNeed()
        {
            if (!_internalDownloadCts.IsCancellationRequested)
            {
                try
                {
                    _internalDownloadCts.Cancel();
                }
                catch (AggregateException)
                {
                }
            }
        }
        /// <summary>
        /// Every step here can be repeated without effect, so both the end-of-episode path and
        /// FinishDownloadWithStatus may call it.
        /// </summary>
        private void UnsubscribeFromSignalrAndCancellationToken()
        {
            _receiveDownloadStatusSubscription?.Dispose();
            _externalCancellationTokenSubscription.Unregister();
            _connection.Reconnecting -= OnReconnectingAsync;
            _connection.Reconnected -= OnReconnectedAsync;
            _connection.Closed -= OnConnectionClosedAsync;
        }
    }
}
