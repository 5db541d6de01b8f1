/*
 * Polls an archive service once a minute for this server's position in its episode upload queue
 * and, when an episode is ready, opens it through the archive frames source and publishes a
 * completion or failure event on the episode's camera channel. Start and Stop share the isRunning
 * flag and the token source under one lock. Start is reached only through OnConfigChanged, so the
 * loop runs only after a config change reports the archive service as enabled. Every iteration
 * reads config and builds a new client. Errors are logged and the loop keeps going until its token
 * is cancelled.
 */
using Gardalor.ArchiveEpisodes;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Resource;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util.TaskUtility;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ServerCore;
using Gardalor.Util;

namespace RequestProcessors
{
    /// <summary>
    /// This service pulls server episodes queue from archive server and upload episodes for our turn.
    /// </summary>
    class ArchiveQueueWorker : BackgroundServiceBase, Logging.IAnalyticsLifecycle, IDisposable
    {
        private readonly ICommonConfigController configReader;
        private readonly IArchiveFramesSource framesSource;
        private readonly ApiClientFactory apiClientFactory;
        private readonly IEventPublisher eventPublisher;

        /// <summary>
        /// Replaced in each Start and cancelled and disposed in Stop; RunProcessQueue reads its
        /// Token, so it must be set before the task is launched.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Read and written only under syncRoot; it turns a second Start or Stop in a row into a
        /// no-op.
        /// </summary>
        private bool isRunning;

        private readonly object syncRoot = new object();
        private readonly Logging.Logger logger = LoggerFactory.CreateLogger("ArchiveService");

        public ArchiveQueueWorker(ICommonConfigController configReader, IArchiveFramesSource framesSource, ApiClientFactory apiClientFactory, IEventPublisher eventPublisher)
        {
            this.configReader = configReader;
            this.framesSource = framesSource;
            this.apiClientFactory = apiClientFactory;
            this.eventPublisher = eventPublisher;

            // The constructor does not start the loop; only this subscription can, once a config
            // change arrives.
            this.configReader.ConfigOnServerChanged += OnConfigChanged;
        }

        /// <summary>
        /// Task loop. Pulls queue status each 60 seconds and if it's our turn, push episode to it.
        /// </summary>
        private async Task ProcessQueueAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // The wait comes first, so the first poll is 60 seconds after Start;
                    // cancelling during the wait throws, the catch below logs it, and the while
                    // condition then ends the loop.
                    await Task.Delay(60000, cancellationToken);

                    var serverId = apiClientFactory.GetServerId();

                    // Client and config are built anew each pass, so credential and URL changes
                    // apply from the next poll on.
                    var client = new ArchiveServiceClient();
                    var config = configReader.GetCommonConfig();
                    client.SetCredential(config.ArchiveServiceSettings.Credential);

                    var uriBuilder = new UriBuilder(config.ArchiveServiceSettings.ArchiveServiceUrl);
                    // Setting Path replaces any path in the configured URL rather than appending
                    // to it.
                    uriBuilder.Path = "api/v1/queue-status";
                    uriBuilder.Query = $"serverid={serverId}";

                    var response = await client.GetAsync(uriBuilder.Uri.ToString(), cancellationToken);

                    // A failed status skips the rest of the pass; continue returns to the top of
                    // the while loop and its next 60 second wait.
                    if (!response.IsSuccessStatusCode)
                    {
                        logger.Warning(
                            $"Archive episodes service return error response: {response.StatusCode}" + Environment.NewLine
                            + "Archive service url = " + config.ArchiveServiceSettings.ArchiveServiceUrl + "." + Environment.NewLine
                            + $"Query params: serverid={serverId}");
                        continue;
                    }

                    var content = await response.Content.ReadAsStringAsync();
                    var queueStatus = content.StringAsJsonObject<ServerQueueStatusResponseDto>();

                    // Only EpisodeReadyForUpload falls through to the upload; continue inside this
                    // switch applies to the enclosing while loop, so Empty and any unknown status
                    // wait for the next poll.
                    switch (queueStatus.Status)
                    {
                        case ServerEpisodesQueueStatus.Empty:
                            logger.Debug("No episode from this server ready for upload. Waiting for our turn.");
                            continue;
                        case ServerEpisodesQueueStatus.EpisodeReadyForUpload:
                            break;
                        default:
                            logger.Warning($"Unknown server episodes queue status: {queueStatus.Status}. Continiung to request status");
                            continue;
                    }

                    // A ready status without an episode is logged and treated like no work, since
                    // the fields below are read from it.
                    if (queueStatus.CurrentReadyToUploadEpisode == null)
                    {
                        logger.Warning(
                            "Current ready to upload episode can not be null." + Environment.NewLine
                            + "Archive service url = " + config.ArchiveServiceSettings.ArchiveServiceUrl + "." + Environment.NewLine
                            + $"Query params: serverid={serverId}");
                        continue;
                    }

                    // Copies the four queue element values into the request handed to the frames
                    // source.
                    var uploadRequest = new EpisodeUploadRequest();
                    uploadRequest.SetCameraId(queueStatus.CurrentReadyToUploadEpisode.CameraId);
                    uploadRequest.SetEpisodeId(queueStatus.CurrentReadyToUploadEpisode.Id);
                    uploadRequest.SetActualEndTimeUtc(queueStatus.CurrentReadyToUploadEpisode.ActualEndTimeUtc);
                    uploadRequest.SetEndTimeUtc(queueStatus.CurrentReadyToUploadEpisode.EndTimeUtc);

                    // The awaited status decides which event, if any, PublishUploadResult sends.
                    var uploadStatus = await framesSource.OpenEpisodeAsync(uploadRequest, cancellationToken);
                    PublishUploadResult(uploadStatus, queueStatus.CurrentReadyToUploadEpisode);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Error during process episode queue status.");
                }
            }
        }

        /// <summary>
        /// Fire event for client viewer
        /// </summary>
        private void PublishUploadResult(ArchiveEpisodeUploadStatus uploadStatus, EpisodeQueueElementDto episode)
        {
            // Uploading produces no event.
            if (uploadStatus == ArchiveEpisodeUploadStatus.Uploading)
            {
                return;
            }

            // Only the episode's user id is carried; the other initiator fields are empty strings
            // or zero.
            var initiator = new UserInitiator(episode.UserId, string.Empty, string.Empty, 0, string.Empty);
            CoreEvent coreEvent;

            // Success gives an Info completed event; every other status except Uploading gives a
            // Warning failed event that carries the status.
            if (uploadStatus == ArchiveEpisodeUploadStatus.Success)
            {
                var completedEvent = new EpisodeUploadCompletedEvent();

                coreEvent = CoreEvent.CreateChannelEvent(
                    episode.CameraId,
                    completedEvent,
                    initiator,
                    EventCategories.Info);
            }
            else
            {
                var failedEvent = new EpisodeUploadFailedEvent(uploadStatus);
                coreEvent = CoreEvent.CreateChannelEvent(
                    episode.CameraId,
                    failedEvent,
                    initiator,
                    EventCategories.Warning);
            }

            eventPublisher.Publish(coreEvent);
        }

        /// <summary>
        /// Start service
        /// </summary>
        private void Start()
        {
            // The lock makes Start and Stop atomic, so overlapping config events cannot launch two
            // loops or cancel a token source while another is being created.
            lock (syncRoot)
            {
                if (isRunning)
                {
                    return;
                }

                isRunning = true;

                cancellationTokenSource = new CancellationTokenSource();
                // The message string is passed to TaskLauncher together with RunProcessQueue.
                TaskLauncher.LaunchTask(RunProcessQueue, "Exception during task execution");
            }
        }

        /// <summary>
        /// Stop service
        /// </summary>
        private void Stop()
        {
            lock (syncRoot)
            {
                if (!isRunning)
                {
                    return;
                }

                isRunning = false;
                // Cancel comes before Dispose so the running loop sees cancellation; the disposed
                // instance stays in the field until the next Start replaces it.
                cancellationTokenSource?.Cancel();
                cancellationTokenSource?.Dispose();
            }
        }

        /// <summary>
        /// Update service state
        /// </summary>
        private void OnConfigChanged()
        {
            // When enabled, Stop then Start cancels any running loop and launches a fresh one,
            // which also resets the 60 second wait; when disabled, only Stop runs.
            if (configReader.GetCommonConfig().ArchiveServiceSettings.IsArchiveServiceEnabled)
            {
                Stop();
                Start();
            }
            else
            {
                Stop();
            }
        }

        #region Boilerplate

        private Task RunProcessQueue()
        {
            // Reads the field at launch time, so the loop is bound to the token source that Start
            // has just created.
            return ProcessQueueAsync(cancellationTokenSource.Token);
        }

        public void Dispose()
        {
            // Dispose only stops the loop.
            Stop();
        }
        #endregion
    }
}
