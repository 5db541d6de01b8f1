/*
 * Talks to the archive service over a single SignalR hub connection, built once in the constructor
 * with MessagePack, an Authorization header and a bounded reconnect policy. Upload and download
 * calls first start the hub if it is disconnected. They then hand the shared connection to a
 * loader that the factory creates for that episode. Failures are caught, logged at information
 * level, and turned into status values or an empty enumerator rather than thrown. Hub lifecycle
 * events are only logged, and no state is reset on reconnect or close.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    internal class SignalrArchiveServiceConnection : IArchiveServiceConnection
    {
        private readonly ILogger<SignalrArchiveServiceConnection> _logger;
        
        private readonly ISignalrArchiveEpisodesLoadersFactory _archiveEpisodesLoadersFactory;
        
        private readonly Uri _archiveServiceUrl;
        
        /// <summary>
        /// One hub connection shared by every upload and download made through this instance. Build
        /// leaves it unstarted, and ConnectIfNeedAsync starts it on first use.
        /// </summary>
        private readonly HubConnection _connection;

        /// <summary>
        /// Re-raised for the package events of every uploader that UploadArchiveEpisodeAsync
        /// creates.
        /// </summary>
        public event Action FramesPackageSuccessfullyUploaded;
        
        /// <summary>
        /// Reads ConnectionId at log time, so the logged value may be empty before the hub first
        /// connects and differs after a reconnect.
        /// </summary>
        private string ConnectionInfoForLogging => $"URL: {_archiveServiceUrl}, connectionId: {_connection.ConnectionId}";
        
        public SignalrArchiveServiceConnection(Uri archiveServiceUrl, string basicAuthToken, ILogger<SignalrArchiveServiceConnection> logger, ISignalrArchiveEpisodesLoadersFactory archiveEpisodesLoadersFactory)
        {
            _logger = logger;
            _archiveEpisodesLoadersFactory = archiveEpisodesLoadersFactory;
            _archiveServiceUrl = archiveServiceUrl;

            var hubEndpointUrl = new Uri(_archiveServiceUrl, "/hub");

            _connection = new HubConnectionBuilder()
                .WithUrl(hubEndpointUrl, options => { options.Headers["Authorization"] = basicAuthToken; })
                .WithAutomaticReconnect(new SignalrArchiveServiceConnectionRetryPolicy())
                .AddMessagePackProtocol()
                .Build();

            // Handlers are attached before any start, so events from the first connection are
            // logged too.
            _connection.Reconnecting += OnReconnectingAsync;
            _connection.Reconnected += OnReconnectedAsync;
            _connection.Closed += OnConnectionClosedAsync;
        }
        
        public async Task<ArchiveEpisodeUploadStatus> UploadArchiveEpisodeAsync(long episodeId, IFramesEnumerator framesEnumerator, CancellationToken cancellationToken)
        {
            try
            {
                // A failed start is already logged inside ConnectIfNeedAsync, so only the status
                // is returned here.
                if (await ConnectIfNeedAsync(cancellationToken) == false)
                {
                    return ArchiveEpisodeUploadStatus.ConnectionLost;
                }

                // A new uploader is created per call, and the subscription below forwards its
                // package events to this connection's subscribers.
                var archiveEpisodeUploader = _archiveEpisodesLoadersFactory.CreateUploader(_connection, episodeId, framesEnumerator);

                // The lambda reads the outer event at fire time, so subscribers added after the
                // upload starts still receive later packages.
                archiveEpisodeUploader.FramesPackageSuccessfullyUploaded += () => FramesPackageSuccessfullyUploaded?.Invoke();
                
                return await archiveEpisodeUploader.UploadEpisodeAsync(cancellationToken);
            }
            catch (Exception exception)
            {
                _logger.LogInformation(exception,$"Error while uploading archive episode {episodeId} " +
                                       $"({ConnectionInfoForLogging})");
                
                return ArchiveEpisodeUploadStatus.UnknownError;
            }
        }

        public async Task<IArchiveEpisodeDownloadFramesEnumerator> GetArchiveEpisodeDownloadStreamAsync(long episodeId, ArchiveFramesReceiverParams archiveFramesReceiverParams, int bufferedReadPortion, CancellationToken cancellationToken)
        {
            try
            {
                if (await ConnectIfNeedAsync(cancellationToken) == false)
                {
                    // Failures come back as an empty enumerator carrying the status, so callers
                    // handle them through the same interface as a live download.
                    return new EmptyArchiveEpisodeDownloadFramesEnumerator(ArchiveEpisodeDownloadStatus.ConnectionLost);
                }

                var archiveEpisodeDownloader = _archiveEpisodesLoadersFactory.CreateDownloader(
                    _connection,
                    episodeId,
                    archiveFramesReceiverParams,
                    bufferedReadPortion);
                
                // StartDownload is not awaited here; the caller pulls frames later through the
                // returned downloader.
                archiveEpisodeDownloader.StartDownload(cancellationToken);
                
                return archiveEpisodeDownloader;
            }
            catch (Exception ex)
            {
                _logger.LogInformation(ex, $"Error while downloading archive episode {episodeId} " +
                                           $"({ConnectionInfoForLogging})");

                return new EmptyArchiveEpisodeDownloadFramesEnumerator(ArchiveEpisodeDownloadStatus.UnknownError);
            }
        }

        private async Task<bool> ConnectIfNeedAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Connecting, Connected and Reconnecting all count as usable, so a call made
                // during an automatic reconnect proceeds without waiting for it.
                if (_connection.State != HubConnectionState.Disconnected)
                {
                    return true;
                }

                // StartAsync throws if cancelled or if the service is unreachable, and both cases
                // become a false result.
                await _connection.StartAsync(cancellationToken);
                
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogInformation(ex,$"Error while trying to connect to archive service ({ConnectionInfoForLogging})");
                
                return false;
            }
        }
        
                
        /// <summary>
        /// Only logs; the async signature matches the hub's Func&lt;Task&gt; event handlers.
        /// </summary>
        private async Task OnReconnectingAsync(Exception error)
        {
            _logger.LogError(error, $"[{ConnectionInfoForLogging}] Lost connection with archive service, reconnecting");
            await Task.CompletedTask;
        }

        private async Task OnReconnectedAsync(string connectionId)
        {
            _logger.LogInformation($"[{ConnectionInfoForLogging}] Reconnected to archive service");
            
            await Task.CompletedTask;
        }
        
        /// <summary>
        /// A null exception means the connection was closed without an error.
        /// </summary>
        private async Task OnConnectionClosedAsync(Exception exception)
        {
            if(exception == null)
            {
                _logger.LogError($"[{ConnectionInfoForLogging}] Connection with archive service closed without an error");
            }
            else
            {
                _logger.LogError(exception, $"[{ConnectionInfoForLogging}] Connection with archive service closed");
            }
            
            await Task.CompletedTask;
        }
    }
}
