/*
 * Relays events from a channel hosted in this process to an outgoing message queue. Start attaches
 * a local event queue to the channel under the query id and launches a background loop. The loop
 * drains that queue and wraps each event with the query id. Stop cancels the loop and detaches the
 * queue. Start and Stop do nothing when repeated. A stopped receiver can be started again, because
 * each Start creates a fresh cancellation source and reattaches the same local queue.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util.TaskUtility;

namespace RequestProcessors
{
    // Локальный приемник событий камер: получает события из локального канала и ставит их в очередь исходящих сообщений
    internal class LocalCameraEventReceiver : IBackgroundService, IDisposable
    {
        private readonly Guid _queryId;
        private readonly RealTimeCameraChannel _channel;
        private readonly ColorTools.IWorkQueue<ChannelEventItem> _outgoingMessageWriteQueue;

        private readonly AsyncDataQueue<CoreEvent> _localEventQueue;

        private CancellationTokenSource _cancellationTokenSource;
        private bool _disposed;
        private bool _isStarted;

        public LocalCameraEventReceiver(Guid queryId, RealTimeCameraChannel channel, ColorTools.IWorkQueue<ChannelEventItem> commandManager, int historyDepth)
        {
            _queryId = queryId;
            _channel = channel;

            _outgoingMessageWriteQueue = commandManager;
            // historyDepth goes straight to the local queue. The queue lives as long as the
            // receiver, so events left in it after a Stop are still there on the next Start.
            _localEventQueue = new AsyncDataQueue<CoreEvent>(historyDepth, false, false);
        }

        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;

            // The null-conditional covers Dispose being called before any Start created a token
            // source.
            _cancellationTokenSource?.Dispose();

            _localEventQueue.Dispose();
        }

        public void Start()
        {
            if(_disposed)
                throw new ObjectDisposedException("LocalCameraEventReceiverWorker");

            if (_isStarted)
                return;

            _isStarted = true;

            _channel.AttachEventQueue(_queryId, _localEventQueue);
            _cancellationTokenSource = new CancellationTokenSource();

            TaskLauncher.LaunchTask(() => ReceiveEventsAsync(_cancellationTokenSource.Token), "Error during receive events in CameraEventReceiverWorker.");
        }

        public void Stop()
        {
            if (_disposed)
                throw new ObjectDisposedException("LocalCameraEventReceiverWorker");

            if (!_isStarted)
                return;

            _cancellationTokenSource.Cancel();
            _channel.DetachEventQueue(_queryId);

            _isStarted = false;
        }

        private async Task ReceiveEventsAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                var coreEvent = await _localEventQueue.DequeueAsync(token);
                // A null dequeue result is skipped, and the loop goes back to check the token.
                if (coreEvent == null)
                    continue;

                // Relaying stops for good once the outgoing queue is disposed. The event already
                // dequeued is then dropped rather than written to a closed consumer.
                if (_outgoingMessageWriteQueue.IsDisposed)
                    break;

                var eventMessage = new ChannelEventItem(_queryId, coreEvent);
                _outgoingMessageWriteQueue.Enqueue(eventMessage);
            }
        }
    }
}
