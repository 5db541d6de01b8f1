/*
 * Connects one decoded-frame distributor to one shared-memory DecodedFrameWriter. The constructor
 * builds a resizing converter and a writer from the subscriber parameters, then registers
 * OnFrameDecoded with the distributor. Each decoded frame is written under _sync, and Dispose
 * takes the same lock, so it cannot dispose the writer in the middle of a write. Write errors are
 * logged or, for cancellation, dropped, so they never reach the distributor.
 */
using Gardalor.DecodingSystem;
using System.Threading;
using System;
using Gardalor;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
    class DecodingSubscriber : IDisposable
    {
        private readonly Contracts.DecodedAsyncDistributor _decodedAsyncDistributor;
        private readonly DecodedFrameWriter _frameWriter; 
        private readonly Logger _errorsLogger;
        /// <summary>
        /// This flag is volatile because Dispose reads it outside the lock on its early-return
        /// path.
        /// </summary>
        private volatile bool _disposed;
        private readonly ResizingVideoConvertor _videoConvertor;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private readonly object _sync = new object();
        private readonly Guid _id = Guid.NewGuid();

        public DecodingSubscriber(Contracts.DecodedAsyncDistributor decodedAsyncDistributor, DecodingSubscriberParams subscriberParams, ISharedMemoryFactory sharedMemoryBuffersFactory, Logger errorsLogger)
        {
            if (decodedAsyncDistributor == null) { throw new ArgumentNullException("decodedAsyncDistributor"); }
            if (subscriberParams == null) { throw new ArgumentNullException("subscriberParams"); }
            if (sharedMemoryBuffersFactory == null) { throw new ArgumentNullException("sharedMemoryBuffersFactory"); }
            if (errorsLogger == null) { throw new ArgumentNullException("errorsLogger"); }

            _decodedAsyncDistributor = decodedAsyncDistributor;
            _videoConvertor = new ResizingVideoConvertor(subscriberParams.PostDecodingParameters);
            // Id is already valid here because _id is set by its field initializer before the
            // constructor body runs.
            _frameWriter = new DecodedFrameWriter(Id, subscriberParams.PostDecodingParameters.DecodingBuffersCount, ChannelDefaults.ShortTimeout, _videoConvertor, sharedMemoryBuffersFactory);
            BufferCount = _frameWriter.BufferSize;
            _errorsLogger = errorsLogger;
            // The handler is registered last, so frames arrive only after the writer and converter
            // exist.
            decodedAsyncDistributor.AddFrameHandler(OnFrameDecoded);
        }

        public void Dispose()
        {
            if (_disposed) { return; }

            // Cancelling first frees a writer that is blocked in AcquireFrame while holding _sync;
            // without it, the lock below could wait for the full send timeout.
            _cancellation.Cancel();
            _decodedAsyncDistributor.RemoveFrameHandler(OnFrameDecoded);
            
            // Taking the lock waits for any write in progress to finish, and later handler calls
            // then see _disposed and return without writing.
            lock (_sync) { _disposed = true; }
            _frameWriter.Dispose();
            _videoConvertor.Dispose();

            // The subscription manager subscribes here to dispose the distributor that feeds this
            // subscriber.
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        void OnFrameDecoded(DecodedFrameStatus info, DecodedFrame projectedFrame)
        {
            try
            {
                lock (_sync)
                {
                    if (_disposed) { return; }
                    _frameWriter.WriteFrame(info, projectedFrame, _cancellation.Token);
                }
            }
            catch (OperationCanceledException) { }
            catch (TimeoutException exp) { _errorsLogger.LogError(exp, "Timeout when recording another projected frame"); }
            catch (Exception exp) { _errorsLogger.LogError(exp, "An unexpected error occurred when writing a projected frame"); }
        }

        public Guid Id { get { return _id; } }
        public int BufferCount { get; }

        public event EventHandler Disposed;
    }
}
