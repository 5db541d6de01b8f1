/*
 * Wraps one SignalR connection to an archive service and offers episode upload and download over
 * it. The constructor builds the connection to the hub path with an Authorization header,
 * MessagePack encoding and a limited reconnect policy. It also attaches logging handlers to the
 * connection's lifecycle events. Each transfer first starts the connection if it is disconnected,
 * then passes the connection to the injected invoker, whose returned object does the streaming.
 * Failures come back as status values, not exceptions.
 */
using ArchiveEpisodesAgent.ArchiveEpisodes;
using Gardalor.Archiving;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AgentCore
{
    internal class ArchiveHubClient : IArchiveSession
    {
        private readonly ILogger<ArchiveHubClient> _logger;
        private readonly IHubArchiveInvoker _hubArchiveInvoker;
        private readonly Uri _url;
        private readonly HubConnection _hubConnection;

        /// <summary>
        /// Not tied to the hub's own Closed event; it only fires through the status handler
        /// attached to each uploader in UploadEpisodeAsync.
        /// </summary>
        private event Action ConnectionLost;

        public ArchiveHubClient(Uri url, string basicAuthToken, ILogger<ArchiveHubClient> logger, IHubArchiveInvoker hubArchiveInvoker)
        {
            _logger = logger;
            _hubArchiveInvoker = hubArchiveInvoker;
            _url = url;

            Uri builderUrl = new Uri(_url, "/hub");

            _hubConnection = (new HubConnectionBuilder())
             .WithUrl(builderUrl, options => { options.Headers["Authorization"] = basicAuthToken; })
             .WithAutomaticReconnect(new BackoffRetryPolicy())
             .AddMessagePackProtocol()
             .Build();
            _hubConnection.Reconnecting += HubConnection_Reconnecting;
            _hubConnection.Reconnected += HubConnection_Reconnected;
            _hubConnection.Closed += HubConnection_Closed;
        }

        /// <summary>
        /// Handlers subscribed here accumulate and can never be removed.
        /// </summary>
        public void Closed(Action handler)
        {
            ConnectionLost += handler;
        }

        public void Reconnected(Action handler)
        {
            // The wrapper discards the new connection id and completes at once; it is added
            // alongside the logging handler, not in place of it.
            _hubConnection.Reconnected += _ => { handler(); return Task.CompletedTask; };
        }

        public async Task<ArchiveEpisodeUploadStatus> UploadEpisodeAsync(long episodeId, IFrameEnumerator request, CancellationToken cancellationToken)
        {
            try
            {
                // ConnectAsync swallows start failures and returns false, which is reported as
                // ConnectionLost rather than UnknownError.
                bool isConnected = await ConnectAsync(cancellationToken);
                if (!isConnected)
                {
                    return ArchiveEpisodeUploadStatus.ConnectionLost;
                }

                ArchiveEpisodeUploader archiveEpisodeUploadLogic = _hubArchiveInvoker.StartArchiveStream(_hubConnection, episodeId, request);
                // The null-conditional call makes this a no-op when nothing was registered through
                // Closed.
                archiveEpisodeUploadLogic.AddUploadStatusHandler(() => ConnectionLost?.Invoke());
                return await archiveEpisodeUploadLogic.UploadEpisodesAsync(cancellationToken);
            }
            catch (Exception exception)
            {
                // Any other exception, including cancellation, is logged at information level and
                // mapped to UnknownError.
                _logger.LogInformation(exception, $"Error while uploading archive episode {episodeId} " + $"({generetedLogPrefix()})");
                return ArchiveEpisodeUploadStatus.UnknownError;
            }
        }

        public async Task<IArchiveEpisodeStream> DownloadEpisodeAsync(long episodeId, ArchiveFramesReceiverParams request, int channelIndex, CancellationToken cancellationToken)
        {
            try
            {
                bool isConnected = await ConnectAsync(cancellationToken);
                if (!isConnected)
                    return new StaticDownloadStatusSource(ArchiveEpisodeDownloadStatus.ConnectionLost);

                EpisodeFrameStream archiveEpisodeDownloadLogic = _hubArchiveInvoker.StartArchiveFrames(_hubConnection, episodeId, request, channelIndex);
                // The stream is started before it is returned, so the caller gets one that is
                // already running.
                archiveEpisodeDownloadLogic.Start(cancellationToken);
                return archiveEpisodeDownloadLogic;
            }
            catch (Exception exception)
            {
                _logger.LogInformation(exception, $"Error while downloading archive episode {episodeId} " + $"({generetedLogPrefix()})");
                return new StaticDownloadStatusSource(ArchiveEpisodeDownloadStatus.UnknownError);
            }
        }

        private async Task<bool> ConnectAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Only the Disconnected state triggers a start; in Connecting, Reconnecting or
                // Connected the method returns true without waiting.
                if (_hubConnection.State == HubConnectionState.Disconnected)
                    await _hubConnection.StartAsync(cancellationToken);

                return true;
            }
            catch (Exception exception)
            {
                _logger.LogInformation(exception, $"Error while trying to connect to archive service ({generetedLogPrefix()})");
                return false;
            }
        }

        private async Task HubConnection_Reconnecting(Exception exception)
        {
            _logger.LogError(exception, $"[{generetedLogPrefix()}] Lost connection with archive service, reconnecting");
            await Task.CompletedTask;
        }

        private async Task HubConnection_Reconnected(string userContext)
        {
            _logger.LogInformation($"[{generetedLogPrefix()}] Reconnected to archive service");
            await Task.CompletedTask;
        }

        /// <summary>
        /// A null exception means the connection was closed without a transport error. A non-null
        /// one covers the case where the reconnect policy has given up.
        /// </summary>
        private async Task HubConnection_Closed(Exception exception)
        {
            if (exception == null)
                _logger.LogError($"[{generetedLogPrefix()}] Connection with archive service closed without an error");
            else
                _logger.LogError(exception, $"[{generetedLogPrefix()}] Connection with archive service closed");
            await Task.CompletedTask;
        }

        private string generetedLogPrefix()
        {
            return $"URL: {_url}, connectionId: {_hubConnection.ConnectionId}";
        }
    }

    /// <summary>
    /// Reconnect waits 10, 20 and 30 seconds after 0, 1 and 2 previous retries, about 60 seconds in
    /// total. On the fourth call it returns null, which stops reconnecting and lets the connection
    /// close.
    /// </summary>
    internal class BackoffRetryPolicy : IRetryPolicy
    {
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            switch (retryContext.PreviousRetryCount)
            {
                case 0: return TimeSpan.FromSeconds(10);
                case 1: return TimeSpan.FromSeconds(20);
                case 2: return TimeSpan.FromSeconds(30);
                default: return null;
            }
        }
    }
}
