/*
 * Subscribes to a frame source and queues copies of the frames whose type a configured track
 * accepts. EnumerateRecords hands those frames out one at a time as interleaved RTP buffers. It
 * waits up to the timeout for the next frame, picks the first track that accepts its type, and
 * serializes every packet on that track's RTP channel. Dispose runs the registered handlers,
 * unsubscribes and disposes the queue, so no frames arrive afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace RequestProcessors
{

    class RtpPacketsReader : IRecordSource, IDisposable
    {
        #region private fields
        private readonly System.Collections.ObjectModel.ReadOnlyCollection<TrackChannels> tracks;
        private Action<IRecordSource> disposedHandler;
        private readonly Logging.BufferAllocator bufferAllocator;
        private readonly IChannelCounterSource frameSource;
        #endregion
        
        #region public properties
        /// <summary>
        /// Adds the handler with a compare-and-swap loop. If another thread changed the field
        /// between the read and the swap, the loop retries against the new value.
        /// </summary>
        public void Disposed(Action<IRecordSource> handler)
        {
            Action<IRecordSource> previous;
            Action<IRecordSource> current = disposedHandler;
            do
            {
                previous = current;
                Action<IRecordSource> value = (Action<IRecordSource>)System.Delegate.Combine(previous, handler);
                current = System.Threading.Interlocked.CompareExchange(ref disposedHandler, value, previous);
            } while (current != previous);
        }
        /// <summary>
        /// Removes the handler with the same retry loop that Disposed uses.
        /// </summary>
        public void Disposed2(Action<IRecordSource> handler)
        {
            Action<IRecordSource> previous;
            Action<IRecordSource> current = disposedHandler;
            do
            {
                previous = current;
                Action<IRecordSource> value = (Action<IRecordSource>)System.Delegate.Remove(previous, handler);
                current = System.Threading.Interlocked.CompareExchange(ref disposedHandler, value, previous);
            } while (current != previous);
        }
        #endregion

        #region Constructors
        public RtpPacketsReader(System.Collections.ObjectModel.ReadOnlyCollection<TrackChannels> configuredMediaTracks, Logging.BufferAllocator allocator, IChannelCounterSource rtpPackedFramesSource)
        {
            if (configuredMediaTracks == null) throw new ArgumentNullException("configuredMediaTracks");
            if (rtpPackedFramesSource == null) throw new ArgumentNullException("rtpPackedFramesSource");
            tracks = configuredMediaTracks;
            bufferAllocator = allocator;
            frameSource = rtpPackedFramesSource;
            // From this point on, OnFrameReceived may be called for every frame the source
            // reports.
            frameSource.SubscribeValueChanged(OnFrameReceived);
        }
        #endregion

        #region IDisposable
        private volatile bool disposed;
        /// <summary>
        /// The base limit is 30. Shrinking drops audio above 100 down to 50 and video down to 30.
        /// </summary>
        private readonly FrameQueue frameQueue = new FrameQueue(100, 30);
        public void Dispose()
        {
            try
            {
                if (disposed) return;
                // The handler is detached before it runs, so a Dispose call made from inside it
                // finds no handler.
                var handler = disposedHandler;
                disposedHandler = null;
                // Handlers see the reader before it is marked disposed or unsubscribed.
                if (handler != null) handler(this);
                disposed = true;
                frameSource.UnsubscribeValueChanged(OnFrameReceived);
                frameQueue.Dispose();
            }
            catch (Exception exception)
            {
                // Errors during disposal are logged and not rethrown.
                MediaLog.LogError(exception, "PacketsReader->Dispose");
            }
        }
        #endregion

        #region Event handlers
        private void OnFrameReceived(RtpFrame frame)
        {
            // The reader works on a copy that it owns, which is either handed to the queue or
            // disposed right here.
            var copy = frame.CreateCopy();
            if (!tracks.Any(track => track.Track.AcceptsFrameType(copy.FrameType)))
            {
                copy.Dispose();
                return;
            }
            frameQueue.Enqueue(copy);
        }
        #endregion

        #region IRecordSource
        uint IRecordSource.GetFlagBits(MediaTrack track)
        {
            return frameSource.GetFrameCount(track);
        }
        ushort IRecordSource.GetInitialSequenceNumber(MediaTrack track)
        {
            return frameSource.GetSequenceNumber(track);
        }
        Gardalor.ReferencedEnumerable<RequestProcessors.ByteSegment> IRecordSource.EnumerateRecords(int timeout)
        {
            // A null frame means the timeout expired, and it is reported as RtspTimeoutException.
            var frame = frameQueue.Dequeue(timeout);
            try
            {
                if (frame == null) throw new Gardalor.ClientServer.Rtsp.Exceptions.RtspTimeoutException();
                // When several tracks accept the type, the first one wins. The same rule decides
                // acceptance in OnFrameReceived.
                var trackChannels = tracks.FirstOrDefault(track => track.Track.AcceptsFrameType(frame.FrameType));
                if (trackChannels == null) throw new Gardalor.ClientServer.Rtsp.Exceptions.RtspException("Readed not configured rtp frame type");
                using (var buffers = new Gardalor.ReferencedList<RequestProcessors.ByteSegment>())
                {
                    foreach (RtpPacket package in frame.GetPackets())
                        using (var buffer = package.ToInterleavedBuffer(bufferAllocator, (byte)trackChannels.RtpChannel)) buffers.Add(buffer);
                    return buffers.CreateReferencedListCopy();
                }
            }
            finally
            {
                // The dequeued frame is disposed on every path, including when an exception is
                // thrown.
                if (frame != null) frame.Dispose();
            }
        } 
        #endregion 
    }
}
