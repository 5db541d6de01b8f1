/*
 * Implements the archive-service connection on a SignalR hub held in hubConnection. Upload and
 * download calls first await WaitConnection. It waits for _connectionCompletionSource, then checks
 * that the token is not cancelled and the hub is not disconnected. Only then does the loaders
 * factory create a per-episode uploader or downloader on that hub. OnError completes the same
 * source, releasing any waiting callers, and then stops the hub.
 */
using Gardalor.Archiving;
using ArchiveEpisodesAgent.WebSockets;
using Microsoft.AspNetCore.SignalR.Client;
using Serilog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    internal partial class SignalrArchiveServiceConnection : IArchiveServiceConnection
    {
        public event Action FramesPackageSuccessfullyUploaded;

        public async Task<ArchiveEpisodeUploadStatus> UploadArchiveEpisodeAsync(
            long episodeId,
            IFramesEnumerator framesEnumerator,
            CancellationToken cancellationToken)
        {
            // An unusable connection is reported here as ConnectionLost, while the download path
            // throws instead.
            if (!await WaitConnection(cancellationToken))
            {
                return ArchiveEpisodeUploadStatus.ConnectionLost;
            }

            var archiveEpisodeUploader = signalrArchiveEpisodesLoadersFactory.CreateUploader(
                hubConnection,
                episodeId,
                framesEnumerator);
            // A handler is attached for each upload, so every uploader's success event is
            // re-raised to this connection's subscribers.
            archiveEpisodeUploader.FramesPackageSuccessfullyUploaded += () => FramesPackageSuccessfullyUploaded?.Invoke();

            return await archiveEpisodeUploader.UploadEpisodeAsync(cancellationToken);
        }

        public async Task<IArchiveEpisodeDownloadFramesEnumerator> GetArchiveEpisodeDownloadStreamAsync(
            long episodeId,
            ArchiveFramesReceiverParams archiveFramesReceiverParams,
            int bufferedReadPortion,
            CancellationToken cancellationToken)
        {
            if (!await WaitConnection(cancellationToken))
            {
                // Download reports an unusable connection by throwing, because the method returns
                // a cursor rather than a status.
                throw new SignalrConnectionWithLtaServiceNotEstablishedException();
            }

            var archiveEpisodeDownloader = signalrArchiveEpisodesLoadersFactory.CreateDownloader(
                hubConnection,
                episodeId,
                archiveFramesReceiverParams,
                bufferedReadPortion);

            return archiveEpisodeDownloader;
        }

        /// <summary>
        /// Blocks until the connection setup ends. It returns false if the token was cancelled in
        /// the meantime or the hub is disconnected, and the caller treats that as unusable.
        /// </summary>
        private async Task<bool> WaitConnection(CancellationToken cancellationToken)
        {
            // The token is not passed to this await; it is checked only after the source has
            // completed.
            await _connectionCompletionSource.Task;
            return !cancellationToken.IsCancellationRequested
                && hubConnection != null
                && hubConnection.State != HubConnectionState.Disconnected;
        }

        private async Task OnError(Exception error)
        {
            if (error is OperationCanceledException)
            {
                Log.Error($"Signalr files loading was cancelled : {error.Message}");
            }
            else
            {
                Log.Error($"Error occured while Signalr files loading : {error.Message}");
            }

            // TrySetResult does nothing if the source has already completed. Otherwise it releases
            // callers blocked in WaitConnection, and they then see the hub's state.
            _connectionCompletionSource.TrySetResult();

            await StopAsync();
        }

        private async Task StopAsync()
        {
            if (hubConnection != null && hubConnection.State != HubConnectionState.Disconnected)
            {
                try
                {
                    // The stop is wrapped with a ten-second timeout; any
                    // OperationCanceledException it throws is swallowed, so OnError still returns.
                    await hubConnection.StopAsync().WithTimeout(TimeSpan.FromSeconds(10));
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// A null exception means the hub closed normally; in both cases this handler only logs.
        /// </summary>
        private Task OnConnectionClosed(Exception exception)
        {
            if (exception == null)
            {
                Log.Information("Signalr connection was successfully closed");
            }
            else
            {
                Log.Error($"Error occured while closing sirnalr connection : {exception.Message}");
            }

            return Task.CompletedTask;
        }
    }
}
