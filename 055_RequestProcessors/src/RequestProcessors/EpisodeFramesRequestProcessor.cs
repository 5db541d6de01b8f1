/*
 * Streams the frames of an archive episode. _Initialize subscribes to config changes and launches
 * a background task. The task opens the download through the frames source, then enqueues one
 * payload per InProcess status, waiting while the queue is over half full. It stores the final
 * status, and an EndOfFragment status also queues the last payload. One CancellationTokenSource
 * ends everything. It is cancelled by _Release or by a config change that removes the user's
 * episode access, and _WorkDone checks it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ArchiveEpisodes;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Util.TaskUtility;
using ServerCore;

namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    public class EpisodeFramesRequestProcessor : StreamedRequestProcessor<EpisodeFramesRequest, object>
    {
        private readonly IAuthorizator _authorizator;
        /// <summary>
        /// Passed to the download and read by _WorkDone. It is disposed in _Release.
        /// </summary>
        private readonly CancellationTokenSource _source;
        private readonly ICommonConfigController _commonConfigReader;
        private readonly DataQueue<object> _queue;
        private readonly IArchiveFramesSource _framesSource;
        private IEpisodeDownload _archiveEpisodeReader;
        /// <summary>
        /// Written by the background task and read by _WorkDone, which treats any value other than
        /// InProcess as the download having finished.
        /// </summary>
        private ArchiveEpisodeDownloadStatus _downloadStatus;

        public EpisodeFramesRequestProcessor(IAuthorizator authorizator, IArchiveFramesSource framesSource,
            ICommonConfigController commonConfigReader)
        {
            _queue = new DataQueue<object>(400);
            _authorizator = authorizator;
            _framesSource = framesSource;
            _commonConfigReader = commonConfigReader;
            _source = new CancellationTokenSource();
            queueReader = _queue;
            MaxSentObjects = 5;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, cancellation ends the stream at once even with
        /// items queued. Otherwise the stream ends when the status has left InProcess and the queue
        /// is empty.
        /// </summary>
        protected override bool _WorkDone => _source.IsCancellationRequested || _downloadStatus != ArchiveEpisodeDownloadStatus.InProcess && _queue.Count == 0;

        protected override void _Initialize(EpisodeFramesRequest request)
        {
            _commonConfigReader.ConfigOnServerChanged += ReconfigureServerConfig;
            // The download runs off the request thread, so _Initialize returns before any frame is
            // queued.
            TaskLauncher.LaunchTask(async () =>
                {
                    try
                    {
                    _archiveEpisodeReader = await _framesSource.StartFrameDownloadAsync(request.ReceiverParams,
                        request.MaxBufferedVideoFrames, request.EpisodeId, _source.Token);

                    const int delayMillis = 20;
                    // Each InProcess status stands for a new payload to queue. Any other status
                    // ends the loop.
                    while (await _archiveEpisodeReader.WaitForStatusAsync() == ArchiveEpisodeDownloadStatus.InProcess)
                    {
                        // This is back-pressure: the task polls every 20 ms while the queue is
                        // over half full, and stops waiting if the download leaves InProcess.
                        while (_queue.IsFilledMoreThanHalf & _archiveEpisodeReader.Status() == ArchiveEpisodeDownloadStatus.InProcess)
                        {
                            await Task.Delay(delayMillis);
                        }
                        _queue.Enqueue(_archiveEpisodeReader.Payload());
                    }

                    _downloadStatus = _archiveEpisodeReader.Status();
                    // Only EndOfFragment carries a final payload. Other end statuses queue nothing
                    // more.
                    if (_downloadStatus == ArchiveEpisodeDownloadStatus.EndOfFragment)
                    {
                        _queue.Enqueue(_archiveEpisodeReader.Payload());
                    }
                    }
                    catch
                    {
                        // Ends the stream so _WorkDone does not wait on a download that has failed.
                        _downloadStatus = ArchiveEpisodeDownloadStatus.UnknownError;
                        throw;
                    }
                }
            , "Exception during task execution");
        }

        protected override void _PrepareDataForSending(EpisodeFramesRequest request)
        {

        }

        protected override Exception _ValidateRequestSafe(EpisodeFramesRequest request)
        {
            try
            {
                // A super user is accepted without the group check.
                if (_authorizator.AuthenticateSuperUser(AuthInfo))
                    return null;

                var authUser = _authorizator.TryGetAuthenticatedUser(AuthInfo);
                // An unknown user is answered with a not-allowed login error.
                if (authUser == null)
                    return new IncorrectLoginOrPasswordException(ErrorMessages.ErrorMessages.GetNotAllowedText());

                if (!authUser.Group.CanAccessArchiveEpisodes)
                    return new GardalorException(ErrorMessages.ErrorMessages.MsgNotEnoughRightsToExecuteCommand());

                return null;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and returned as the validation result instead of being
                // thrown.
                LoggerFactory.LogError(ex.ToString());
                return ex;
            }
        }

        protected override void _Release()
        {
            _queue?.Clear();
            _commonConfigReader.ConfigOnServerChanged -= ReconfigureServerConfig;
            // Cancelling before disposal stops the download and the wait loops. The token cannot
            // be cancelled after Dispose.
            _source.Cancel();
            _source.Dispose();
        }

        private void ReconfigureServerConfig()
        {
            try
            {
                var authUser = _authorizator.TryGetAuthenticatedUser(AuthInfo);
                // Losing authentication or episode access cancels the token, which ends the stream
                // through _WorkDone.
                if (authUser == null || !authUser.Group.CanAccessArchiveEpisodes)
                {
                    _source.Cancel();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.LogError(ex, "Error check user access permission");
            }
        }
    }
}
