/*
 * Moves media frames from a RawHttpDataReader through a bounded async queue into a writer work
 * queue, throttling by connection load. Start creates one cancellation source shared by two
 * background loops. One loop drains the queue into the writer; the other refreshes _mLastFps every
 * ten seconds, which the first loop uses to pace JPEG frames. Reset or Dispose cancels both loops,
 * stops the reader and empties the queue; Start may run again after Reset but throws after
 * Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.ClientServer.RawProcessors.Queues;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Util.TaskUtility;
using ServerCore;

namespace RequestProcessors
{
    internal class DataWorkerFramesProcessor : IDisposable
    {
        private readonly RawHttpDataReader _mDataWorkerFramesProvider;
        private readonly AsyncRawHttpDataWorkerResultQueue _mDataQueue;
        private readonly AuthInfo _mInfo;
        private readonly DataQueryChannelParams _mParams;
        private readonly ColorTools.IWorkQueue<MediaFrame> _mWriter;
        private readonly ConnectionLoadMonitor _mOperatorChannelSettings;
        private CancellationTokenSource _mCancellationTokenSource;
        private bool _mIsDisposed;
        private bool _mIsLaunched;
        private readonly bool _mMjpeg;
        /// <summary>
        /// Pacing rate used until UpdateFpsAsync first gets a nonzero reading from the reader.
        /// </summary>
        private double _mLastFps = 25.0;

        public DataWorkerFramesProcessor(AuthInfo info, DataQueryChannelParams parameters, int dataQueueSize, ColorTools.IWorkQueue<MediaFrame> writer, ConnectionLoadMonitor operatorChannelSettings)
        {
            _mDataQueue = new AsyncRawHttpDataWorkerResultQueue(dataQueueSize, false, false);
            _mDataWorkerFramesProvider = new RawHttpDataReader(info, parameters, _mDataQueue, null);
            _mInfo = info;
            _mParams = parameters;
            _mWriter = writer;
            _mOperatorChannelSettings = operatorChannelSettings;
            // True unless rawh264 equals "True" ignoring case: "true" gives false, while null or
            // "false" give true.
            _mMjpeg = !string.Equals(parameters.rawh264, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        public Guid ChannelId
        {
            get { return _mDataWorkerFramesProvider.ChannelId; }
        }

        public bool IsRunning
        {
            get { return _mDataWorkerFramesProvider.GetIsArchive(); }
        }

        public bool IsNotRawH264
        {
            get { return _mMjpeg; }
        }

        public void Start()
        {
            if (_mIsDisposed)
                throw new ObjectDisposedException(nameof(DataWorkerFramesProcessor));

            if (_mIsLaunched)
                return;
            // Created before the loops launch because ProcessFrames and UpdateFps read its Token
            // when invoked; the reader starts only after its consumers are running.
            _mCancellationTokenSource = new CancellationTokenSource();
            TaskLauncher.LaunchTask(ProcessFrames, "Error during processing worker frames");
            TaskLauncher.LaunchTask(UpdateFps, "Exception during task execution");

            _mDataWorkerFramesProvider.Start();

            _mIsLaunched = true;
        }

        public void Reset()
        {
            if (_mIsDisposed)
                throw new ObjectDisposedException(nameof(DataWorkerFramesProcessor));

            StopProcessing();
        }

        public void Dispose()
        {
            if (_mIsDisposed)
                return;
            _mIsDisposed = true;

            StopProcessing();

            _mDataQueue.Dispose();
        }

        private void StopProcessing()
        {
            if (_mIsLaunched)
            {
                _mIsLaunched = false;
                _mCancellationTokenSource.Cancel();
                _mCancellationTokenSource.Dispose();
                _mCancellationTokenSource = null;
                _mDataWorkerFramesProvider.Stop();
                // Drops still-buffered frames so a later Start begins with an empty queue.
                _mDataQueue.Clear();
            }
        }

        private async Task ProcessFramesAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // While the connection is overloaded, raw H.264 output stops dequeuing and polls
                // every 100 ms, so frames wait in the bounded data queue; MJPEG output is instead
                // paced below.
                if (_mOperatorChannelSettings.GetConnectionStatus() == ConnectionOverloadStatus.Overloaded && !IsNotRawH264)
                {
                    await Task.Delay(100, token);
                    continue;
                }

                var item = await _mDataQueue.DequeueAsync(token);
                if (item == null)
                    continue;

                // A disposed writer ends the loop for good, and the item just dequeued is dropped.
                if (_mWriter.IsDisposed)
                    break;

                _mWriter.Enqueue(item);

                // Load above 1 becomes a delay in frame intervals: at 25 fps and a ratio of 1.5,
                // the excess 0.5 times 40 ms gives 20 ms; a ratio of 30 is capped at 24 intervals,
                // 960 ms.
                double currentBufferSize = _mOperatorChannelSettings.GetLoadRatio() - 1d;
                if (IsNotRawH264 && item.IsJpeg() && currentBufferSize > 0)
                {
                    var delay = 1000d / _mLastFps;
                    currentBufferSize = Math.Min(currentBufferSize, _mLastFps - 1);
                    await Task.Delay((int)Math.Round(delay * currentBufferSize), token);
                }
            }
        }

        private async Task UpdateFpsAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                double fps = _mDataWorkerFramesProvider.GetRxFlowBytesPerSecond();
                if (fps != 0)
                {
                    // Stored as 1000 divided by the reader's rate, so a reading of 40 gives 25; a
                    // zero reading keeps the previous value.
                    _mLastFps = 1000d / fps;
                }

                await Task.Delay(10000, token);
            }
        }

        private Task ProcessFrames()
        {
            // Reads the token from the current source, so both wrappers depend on Start having
            // assigned it first.
            return ProcessFramesAsync(_mCancellationTokenSource.Token);
        }

        private Task UpdateFps()
        {
            return UpdateFpsAsync(_mCancellationTokenSource.Token);
        }
    }
}
