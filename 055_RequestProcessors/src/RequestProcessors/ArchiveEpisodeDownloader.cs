/*
 * Streams the raw frames of one archive episode from a WebSocket connection to a single consumer.
 * RunAsync hooks cancellation, subscribes to the connection's frame and message events (filtered
 * by a fresh download id) and sends a Start command. Frames raised on connection threads are
 * buffered in a bounded queue. A download response either queues an end marker or ends the
 * download with its status. The consumer calls WaitForStatusAsync repeatedly, taking one queued
 * item into Payload per call. The outcome is set once through a TaskCompletionSource, so the first
 * one wins; external cancellation sends Stop in the background and clears the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ArchiveEpisodes;
using Gardalor.Archiving;
using Gardalor.ClientServer.WebSockets;
using Gardalor.RealTimeFrameProviding;
using Logging;
using Newtonsoft.Json;
using ServerCore;
using ServerLib.Owin.WebSockets.DTO;

namespace RequestProcessors
{
    public partial class ArchiveEpisodeDownloader : IEpisodeDownload
    {
        const int MAX_RAW_FRAMES_COUNT = 400;

        readonly WebSocketConnection connection;
        readonly Guid downloadId;
        readonly long episodeId;
        readonly Logger logger = LoggerFactory.GetLogger("ArchiveEpisodes");
        /// <summary>
        /// Shared between the connection's event handlers, which produce into it, and
        /// WaitForStatusAsync, which consumes from it.
        /// </summary>
        readonly AsyncDataQueue<object> framesQueue = new AsyncDataQueue<object>(MAX_RAW_FRAMES_COUNT, false, false); 
        readonly CancellationTokenSource cancellationSource = new CancellationTokenSource();
        /// <summary>
        /// TrySetResult makes every outcome after the first a no-op, so the earliest of end, error
        /// or cancellation is what Status reports.
        /// </summary>
        readonly TaskCompletionSource<ArchiveEpisodeDownloadStatus> statusSource = new TaskCompletionSource<ArchiveEpisodeDownloadStatus>();
        readonly ArchiveFramesReceiverParams receiverParams;
        readonly int downloadParam;
        /// <summary>
        /// If the token is already cancelled, Register runs OnCancelled at once, before this field
        /// is assigned, so the null-conditional dispose there does nothing.
        /// </summary>
        CancellationTokenRegistration? cancellationRegistration;

        public ArchiveEpisodeDownloader(WebSocketConnection c, long d, ArchiveFramesReceiverParams f, int p)
        {
            connection = c;
            episodeId = d;
            receiverParams = f;
            downloadParam = p;
            // A new id per downloader lets the handlers ignore frames and responses belonging to
            // other downloads on the same connection.
            downloadId = Guid.NewGuid();
        }

        public object Payload { get; private set; }

        public ArchiveEpisodeDownloadStatus Status
        {
            get
            {
                if (!statusSource.Task.IsCompleted)
                    return ArchiveEpisodeDownloadStatus.InProcess;
                return statusSource.Task.Result;
            }
        }

        public async Task RunAsync(CancellationToken c)
        {
            cancellationRegistration = c.Register(OnCancelled);
            
            
            // Handlers are attached before Start is sent, so frames that arrive right after the
            // command are not missed.
            connection.FrameReceived += OnFrameReceived;
            connection.MessageReceived += OnMessageReceived;

            await SendCommandAsync(ArchiveEpisodeDownloadMessageCode.Start);
        }

        public async Task<ArchiveEpisodeDownloadStatus> WaitForStatusAsync()
        {
            // Each path returns after at most one dequeue, so one call yields one item: InProcess
            // for an ordinary frame, EndOfFragment at the marker.
            while (Status == ArchiveEpisodeDownloadStatus.InProcess)
            {
                try
                {
                    Payload = await framesQueue.DequeueAsync(cancellationSource.Token);
                    if (Payload is EndOfArchiveFrame)
                        statusSource.TrySetResult(ArchiveEpisodeDownloadStatus.EndOfFragment);
                    return Status;
                }
                catch (Exception)
                {
                    // Cancelling the internal token makes DequeueAsync throw. If EndDownload or
                    // OnCancelled already set a status, this call is ignored and that earlier
                    // status is returned.
                    statusSource.TrySetResult(ArchiveEpisodeDownloadStatus.UnknownError);
                    return Status;
                }
            }
            return Status;
        }

        void OnCancelled()
        {
            cancellationRegistration?.Dispose();
            statusSource.TrySetResult(ArchiveEpisodeDownloadStatus.DownloadCancelled);
            if (!cancellationSource.IsCancellationRequested)
                cancellationSource.Cancel();
            // Stop is sent on a pool thread rather than inside the cancellation callback.
            Task.Run(StopAsync);
        }

        void OnFrameReceived(Guid c, RawFrameWrapper d)
        {
            if (c != downloadId)
                return;
            
            // Backpressure: this blocks the connection's event thread in 20 ms sleeps while the
            // consumer lags. It stops waiting once cancelled, but still enqueues the frame.
            while (framesQueue.IsFilledMoreThanHalf && !cancellationSource.IsCancellationRequested)
                Thread.Sleep(20);
            
            framesQueue.Enqueue(d);
        }

        void OnMessageReceived(CommandResponse c)
        {
            if(c.GetCommandType() != CommandType.ArchiveMessageCode)
                return;

            if (c.GetMessageCode() == MessageCode.ArchiveEpisodeDownload) 
                ProcessDownloadResponse(c);
        }

        void ProcessDownloadResponse(CommandResponse c)
        {
            var jsonData = JsonConvert.DeserializeObject<ArchiveEpisodeDownloadResponseParams>(Encoding.UTF8.GetString(c.GetData()));
            
            if(jsonData.DownloadId != downloadId)
                return;

            if (jsonData.ArchiveEpisodeDownloadStatus == ArchiveEpisodeDownloadStatus.EndOfFragment)
            {
                // The marker goes behind the frames already buffered, so the consumer drains them
                // first. Status stays InProcess until the consumer reaches the marker.
                framesQueue.Enqueue(new EndOfArchiveFrame());
                DetachHandlers();
                return;
            }
            
            // Any other status ends the download at once.
            EndDownload(jsonData.ArchiveEpisodeDownloadStatus);
        }

        async Task SendCommandAsync(ArchiveEpisodeDownloadMessageCode c)
        {
            try
            {
                var param = new ArchiveEpisodeDownloadCommand(episodeId, downloadId, c, receiverParams, downloadParam);
                await connection.SendCommandAsync(param);
            }
            catch (Exception ex)
            {
                logger.Error(ex, 
                    "Error sending a command about the start of the episode load through the archive agent" + 
                    $"(download ID = {downloadId}, episode ID = {episodeId}");
                // A failed Start or Stop send ends the download as UnknownError. After
                // cancellation the status is already DownloadCancelled, so only the token and
                // handlers are affected.
                EndDownload(ArchiveEpisodeDownloadStatus.UnknownError);
            }
        }

        async Task StopAsync()
        {
            await SendCommandAsync(ArchiveEpisodeDownloadMessageCode.Stop);
            DetachHandlers();

            // Frames buffered before the stop are discarded.
            framesQueue.Clear();
        }

        // Cancelling the internal token also wakes a consumer blocked in DequeueAsync.
        void EndDownload(ArchiveEpisodeDownloadStatus status)
        {
            statusSource.TrySetResult(status);
            if (!cancellationSource.IsCancellationRequested) 
                cancellationSource.Cancel();
            DetachHandlers();
        }

        void DetachHandlers()
        {
            connection.MessageReceived -= OnMessageReceived;
            connection.FrameReceived -= OnFrameReceived;
        }
    }
}
