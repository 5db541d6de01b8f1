/*
 * Reads raw frames from a named shared-memory region on a dedicated background thread and copies
 * each one into every attached frame queue. The constructor opens the reader and starts the thread
 * right away. Queues can be attached and detached at any time through a concurrent dictionary.
 * Dispose only signals cancellation; the reading thread then leaves its loop and disposes the
 * reader itself.
 */
using Gardalor.DecodingServer.Exceptions;
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using Gardalor.Decoders.DecodingServer.Common.Serializing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.IpDevices;
using System;
using System.Threading;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Gardalor;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
    partial class SharedMemoryRawFramesProvider : IRawFramesProvider, IDisposable
    {
        readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        readonly MemoryLayout _memoryLayout;
        readonly int _readTimeoutMs;
        readonly RawFrameSerializer _serializer;
        readonly ISharedMemoryReader _reader;
        readonly int _bufferSize;
        /// <summary>
        /// Queues are keyed only by queueId; the channel stream type passed to attach and detach is
        /// not used.
        /// </summary>
        readonly ConcurrentDictionary<Guid, IQueueWriter<FrameRef>> _frameQueues = new ConcurrentDictionary<Guid, IQueueWriter<FrameRef>>();
        readonly FrameGeometry.IErrorsLogger _errorsLogger;
        private readonly Guid _sourceId;
        public Guid SourceId { get { return _sourceId; } }

        public SharedMemoryRawFramesProvider(Guid sourceId, Guid readerId, int bufferSize, ISharedMemoryFactory buffersFactory, FrameGeometry.IErrorsLogger errorsLogger)
        {
            if (sourceId == Guid.Empty) { throw new ArgumentException("sourceId"); }
            if (readerId == Guid.Empty) { throw new ArgumentException("readerId"); }
            if (buffersFactory == null) { throw new ArgumentNullException("buffersFactory"); }
            if (errorsLogger == null) { throw new ArgumentNullException("errorsLogger"); }

            _sourceId = sourceId;
            _bufferSize = bufferSize;
            _errorsLogger = errorsLogger;
            _readTimeoutMs = (int)ChannelDefaults.ShortTimeout.TotalMilliseconds;

            _memoryLayout = MemoryLayoutFactory.Create(16777216L, 524288);
            _serializer = new RawFrameSerializer(_memoryLayout);
            // The reader uses the same prefix-plus-Guid naming scheme as the frame writers and
            // opens a region of 5 slots, each bufferSize bytes.
            _reader = buffersFactory.OpenReader(String.Format("{0}{1:N}", "RawFrames_", readerId), SharedMemoryFileMode.Create, _bufferSize, 5);

            // Marking the thread as background means it does not keep the process alive at
            // shutdown. The thread name contains the source Guid.
            new Thread(ReadFrames) { IsBackground = true, Name = String.Format("RawFramesReading: {0:D}", sourceId) }.Start();
        }

        public void AttachFrameQueue(ChannelStreamTypes channelStreamType, Guid queueId, IQueueWriter<FrameRef> frameQueue)
        {
            // If the queue id is already attached, the existing queue is kept and the new one is
            // ignored without an error.
            _frameQueues.TryAdd(queueId, frameQueue);
        }

        public void DetachFrameQueue(ChannelStreamTypes channelStreamType, Guid queueId)
        {
            // Detaching an id that is not attached does nothing.
            IQueueWriter<FrameRef> tmp; _frameQueues.TryRemove(queueId, out tmp);
        }

        public void Dispose()
        {
            // The reader is not disposed here. The reading thread does that in its finally block,
            // so the reader is never disposed while a read is still using it.
            _cancellation.Cancel();
        }

        void ReadFrames()
        {
            try
            {
                while (!_cancellation.IsCancellationRequested)
                {
                    try
                    {
                        using (var frame = ReadFrame(_cancellation.Token))
                        {
                            // Each queue gets its own copy, and the frame that was read is
                            // disposed when the using block ends. A queue attached or detached
                            // during this loop may or may not receive the current frame.
                            foreach (var frameQueue in _frameQueues) { frameQueue.Value.Enqueue(frame.GetCopy()); }
                        }
                    }
                    catch (OperationCanceledException) { return; }
                    catch (TimeoutException) { }
                    catch (Exception exp)
                    {
                        _errorsLogger.LogError(exp, "An unexpected error occurred when reading compressed frames");
                    }
                }
            }
            finally
            {
                // If disposing the reader fails, the error goes to ErrorReporter, because the
                // thread's own logger is not used at this point.
                try { _reader?.Dispose(); }
                catch (Exception exp)
                {
                    ErrorReporter.Report(exp, "An unexpected error occurred when reading compressed frames 2");
                }
            }
        }

        FrameRef DeserializeFrame(NativeBufferBase buffer)
        {
            // Serializer errors are rethrown as a reader exception that keeps the original as its
            // inner exception.
            try { return _serializer.Deserialize(buffer); }
            catch (RawFrameSerializerException exp) { throw new RawFrameReaderException("An error is occured during deserialization", exp); }
        }
    }
}
