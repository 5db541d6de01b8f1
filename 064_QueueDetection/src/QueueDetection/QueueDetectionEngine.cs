/*
 * Runs one background loop that visits registered zones in round-robin order, runs a people
 * detector on each zone's latest channel, and raises DetectionCompleted with a snapshot. Callers
 * register ids with AddZone, supply channels with UpdateZone and unregister with RemoveZone.
 * Adding a zone starts the loop, and removing the last zone stops it. The zones dictionary holds
 * each zone's pending channel, which the loop replaces with null once taken, so a channel is
 * detected again only if it is supplied again. A timer logs a detection rate taken from a moving
 * average of time per pass.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace QueueDetection
{
    internal sealed class QueueDetectionEngine
    {
        #region Fields

        /// <summary>
        /// Lazy defers construction until the first read of Instance and builds a single instance
        /// even under concurrent first access.
        /// </summary>
        private static readonly Lazy<QueueDetectionEngine> LazyInstance = new Lazy<QueueDetectionEngine>(
            () => new QueueDetectionEngine());

        /// <summary>
        /// Keyed by zone id; the value is the latest channel not yet detected, or null when nothing
        /// new has arrived.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ChannelDescriptor?> zones;

        private readonly string? resourcesPath;

        private readonly Detector activeDetector;

        /// <summary>
        /// Multiplies the detection time to size the pause that follows each detection in
        /// DetectAsync.
        /// </summary>
        private readonly double pauseCoefficient;

        /// <summary>
        /// Rotation order of zone ids: the loop dequeues an id and enqueues it again at the back,
        /// so each registered zone gets a turn.
        /// </summary>
        private readonly ConcurrentQueue<Guid> currentZoneIdQueue;

        /// <summary>
        /// Volatile so that AddZone and RemoveZone, called from different threads, see the current
        /// loop state.
        /// </summary>
        private volatile bool loopEnabled;

        private bool initializeSuccess;

        private CancellationTokenSource? cancelTask;

        /// <summary>
        /// Zero means no sample yet, and the first sample replaces it outright.
        /// </summary>
        private long detectionTimeMsMovingAverage;

        private readonly System.Timers.Timer performanceReportTimer;

        #endregion

        #region Constructors and Destructors

        private QueueDetectionEngine()
        {
            try
            {
                this.currentZoneIdQueue = new ConcurrentQueue<Guid>();
                this.zones = new ConcurrentDictionary<Guid, ChannelDescriptor?>();

                var options = new ModelOptionsBuilder(
                        Guid.Parse("35FC4843-AE5F-4954-8C38-B899224ED576"),
                        true)
                    .UseDefaultEnginConfiguration();

                this.activeDetector = new Detector(options, 0.2f);

                // On an error flag the constructor returns early, so IsReady stays false and the
                // timer is never created.
                if (this.activeDetector.CreationStatus.HasFlag(ModelInvokers.StatusCodes.Error))
                {
                    this.initializeSuccess = false;
                    return;
                }

                this.loopEnabled = false;

                // Example: a 400 ms detection is followed by a 400 ms pause with the GPU active
                // and a 200 ms pause without it.
                this.pauseCoefficient =
                    this.activeDetector.CreationStatus.HasFlag(ModelInvokers.StatusCodes.GpuActive) ? 1 : 0.5;

                var debugSettings = DebugHelper.ReadDebugSettings();
                // The second item of the debug settings is the folder for debug dumps; a null or
                // empty value turns dumping off in DetectAsync.
                this.resourcesPath = debugSettings.Item2;

                this.detectionTimeMsMovingAverage = 0;

                // Fires every 60 seconds and repeats until StopFindLoop stops it.
                this.performanceReportTimer = new System.Timers.Timer
                {
                    AutoReset = true,
                    Interval = 60 * 1000
                };

                this.performanceReportTimer.Elapsed += this.OnPerformanceReportElapsed;

                this.initializeSuccess = true;

                Log.Instance?.Info("Queue detection engine created");
            }
            catch (Exception exception)
            {
                Log.Instance?.Exception(exception, "PeopleDetectionEngine initialize error");
                this.initializeSuccess = false;
            }
        }

        /// <summary>
        /// Exceptions are logged rather than rethrown, because an unhandled exception on the
        /// finalizer thread ends the process.
        /// </summary>
        ~QueueDetectionEngine()
        {
            try
            {
                this.activeDetector?.Dispose();
                this.performanceReportTimer?.Dispose();
            }
            catch (Exception exception)
            {
                Log.Instance?.Exception(exception, "PeopleDetectionEngine destructor error");
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised on the loop's thread-pool thread, once per completed detection.
        /// </summary>
        public event Action<ChannelSnapshot> DetectionCompleted;

        #endregion

        #region Public Properties

        public static QueueDetectionEngine Instance => LazyInstance.Value;

        public bool IsReady => this.initializeSuccess;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The loop is started even if the id later turns out to be a duplicate. TryAdd rejects
        /// duplicates, so each id enters the rotation queue once.
        /// </summary>
        public void AddZone(Guid guid)
        {
            if (this.loopEnabled == false)
            {
                this.StartFindLoop();
            }

            var added = false;

            if (this.zones != null)
            {
                added = this.zones.TryAdd(guid, null);
            }

            if (added)
            {
                Log.Instance?.Info($"Zone added with id {guid}");
                this.currentZoneIdQueue.Enqueue(guid);
            }
            else
            {
                Log.Instance?.Info($"Zone with id {guid} cannot be added");
            }
        }

        /// <summary>
        /// The id stays in the rotation queue until the loop dequeues it, fails to find it in zones
        /// and drops it.
        /// </summary>
        public void RemoveZone(Guid guid)
        {
            var removed = this.zones.TryRemove(guid, out _);
            Log.Instance?.Info(removed ? $"Zone removed with id {guid}" : $"Zone with id {guid} cannot be removed");

            if (this.zones.Count == 0)
            {
                this.StopFindLoop();
            }
        }

        /// <summary>
        /// The indexer adds or replaces the entry. An id never passed to AddZone gets an entry but
        /// no place in the rotation queue, so it is never detected.
        /// </summary>
        public void UpdateZone(ChannelDescriptor channel)
        {
            this.zones[channel.GetId()] = channel;
        }

        #endregion

        #region Methods

        private void StartFindLoop()
        {
            this.loopEnabled = true;

            // Each start gets a new token source, so the new loop does not see the cancellation of
            // an earlier one.
            this.cancelTask = new CancellationTokenSource();

            this.performanceReportTimer.Start();

            // The loop is not awaited and runs until its token is cancelled.
            Task.Run(() => this.UpdateTask(this.cancelTask.Token));

            Log.Instance?.Info($"Queue detection engine started");
        }

        private void StopFindLoop()
        {
            if (this.loopEnabled == false)
            {
                return;
            }

            this.loopEnabled = false;
            // Cancelling makes the pending Task.Delay throw TaskCanceledException, which ends
            // UpdateTask quietly.
            this.cancelTask.Cancel();

            this.performanceReportTimer.Stop();
            this.detectionTimeMsMovingAverage = 0;

            Log.Instance?.Info($"Queue detection engine stopped");
        }

        /// <summary>
        /// Detects people
        /// </summary>
        private async Task<IReadOnlyList<DetectedPerson>> DetectAsync(ChannelDescriptor channel, CancellationToken token)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var taskResult = await Task.Run(
                                () => this.activeDetector.Detect(channel.GetChannelType(), channel.GetScale()),
                                token);

            stopWatch.Stop();

            // Elapsed times over one second are clamped to a one-second pause; otherwise the pause
            // is elapsed times the coefficient, for example 300 ms times 0.5 gives 150 ms.
            var detectionTimeMs = stopWatch.Elapsed > TimeConstants.OneSecond
                                      ? TimeConstants.OneSecond
                                      : TimeSpan.FromSeconds(stopWatch.Elapsed.TotalSeconds * this.pauseCoefficient);

            // Cancellation during the pause throws, and the loop ends without returning a result.
            await Task.Delay(detectionTimeMs, token);

            // A failure in the debug dump is only logged, so the detection result is still
            // returned.
            try
            {
                if (string.IsNullOrEmpty(this.resourcesPath) == false)
                {
                    DebugHelper.LogDetectionResult(channel, taskResult, stopWatch.Elapsed, this.resourcesPath);
                }
            }
            catch (Exception exception)
            {
                Log.Instance?.Exception(exception, "Failed to extract Q images");
            }

            return taskResult;
        }

        /// <summary>
        /// Detects people
        /// </summary>
        private async Task UpdateTask(CancellationToken token)
        {
            try
            {
                while (token.IsCancellationRequested == false)
                {
                    // When the queue is empty, wait 100 ms so the loop does not spin.
                    if (this.currentZoneIdQueue.TryDequeue(out var currentZoneId) == false)
                    {
                        await Task.Delay(100, token);
                        continue;
                    }

                    // The zone was removed; its id is not enqueued again, so it leaves the
                    // rotation.
                    if (this.zones.TryGetValue(currentZoneId, out var channel) == false)
                    {
                        await Task.Delay(100, token);
                        continue;
                    }

                    // The id is re-enqueued before detection so the rotation continues even if
                    // this pass throws. The entry is nulled so that the same channel is not
                    // detected on the next turn.
                    this.currentZoneIdQueue.Enqueue(currentZoneId);
                    this.zones[currentZoneId] = null;

                    // Null means no new channel has arrived since this zone's last turn.
                    if (channel == null)
                    {
                        await Task.Delay(100, token);
                        continue;
                    }

                    // The timing covers the whole DetectAsync call, including its pause, so the
                    // average and the logged rate include the throttling.
                    var stopWatch = new Stopwatch();
                    stopWatch.Start();

                    var result = await this.DetectAsync(channel, token);

                    stopWatch.Stop();
                    this.DetectionTimeMsMovingAverageUpdate(stopWatch.ElapsedMilliseconds);

                    // The snapshot carries the zone id, the detections and the queue count read
                    // from the channel type.
                    var detectInfo = new ChannelSnapshot(currentZoneId, result, channel.GetChannelType().CurrentQueueCount);

                    this.DetectionCompleted?.Invoke(detectInfo);
                }
            }
            catch (TaskCanceledException)
            {
                // Ignore
            }
            catch (Exception exception)
            {
                Log.Instance?.Exception(exception, "Exception in queue counter detection engine");

                // The loop is still enabled, so detection continues on a new pass.
                if (token.IsCancellationRequested == false)
                {
                    // A new task is started on the same token, and the failed task then ends, so
                    // only one loop keeps running.
                    _ = Task.Run(() => this.UpdateTask(token));
                }
            }
        }

        /// <summary>
        /// Exponential moving average with weight 0.1 on the new sample: an average of 200 with a
        /// current value of 300 gives 210.
        /// </summary>
        private void DetectionTimeMsMovingAverageUpdate(long current)
        {
            if (this.detectionTimeMsMovingAverage == 0)
            {
                this.detectionTimeMsMovingAverage = current;
                return;
            }

            this.detectionTimeMsMovingAverage =
                (long)(this.detectionTimeMsMovingAverage * 0.9 + current * 0.1);
        }

        private void OnPerformanceReportElapsed(object sender, ElapsedEventArgs e)
        {
            // Passes per second are 1000 divided by the average milliseconds, for example 1000 /
            // 210 ≈ 4.76.
            var frameRate = 1000.0 / this.detectionTimeMsMovingAverage;
            var zonesCount = this.zones.Count;

            Log.Instance.Info($"QueueCounter: detectionFPS={frameRate:F2}; zoneCount={zonesCount}");
        }
        #endregion
    }
}
