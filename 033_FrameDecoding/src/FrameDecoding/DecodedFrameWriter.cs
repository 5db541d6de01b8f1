/*
 * Publishes decoded frames to a named shared-memory writer that other processes can read. The
 * constructor sizes every slot for the largest output the converter can produce and creates the
 * shared region. Each WriteFrame call takes one slot, writes a 4-byte status code at the start,
 * and on success serializes the frame right after it. Failed decodes are still published, as a
 * slot that holds only the status code.
 */
using Gardalor.DecodingSystem;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using Contracts;

namespace FrameDecoding
{
    class DecodedFrameWriter
    {
        private readonly FrameCopier _frameCopier;
        private readonly ISharedMemoryWriter _writer;
        private readonly int _sendTimeoutMs;
        private readonly IVideoConverter _videoConverter;
        private readonly int _bufferSize;
        public int BufferSize { get { return _bufferSize; } }
        
        public DecodedFrameWriter(Guid writerId, int buffersCount, TimeSpan sendTimeout, IVideoConverter videoFramesConvertor, ISharedMemoryFactory buffersFactory)
        {
            if (writerId == Guid.Empty) { throw new ArgumentException("writerId"); }
            if (videoFramesConvertor == null) { throw new ArgumentNullException("videoFramesConvertor"); }
            if (buffersFactory == null) { throw new ArgumentNullException("buffersFactory"); }

            _sendTimeoutMs = (int)sendTimeout.TotalMilliseconds;
            _videoConverter = videoFramesConvertor;
            _frameCopier = new FrameCopier();
            // The worst-case image is ScaledHeight rows, each the stride of ScaledWidth pixels at
            // 32 bits, whatever format the frame actually has.
            var size_tmp = videoFramesConvertor.ConvertorParameters.ScaledHeight * ImageMath.ImageMath.GetStride(videoFramesConvertor.ConvertorParameters.ScaledWidth, 32);
            // The extra 4 bytes hold the status word that WriteFrame puts in front of the
            // serialized frame.
            _bufferSize = size_tmp + _frameCopier.GetHeaderSize() + 4; //+ sizeof(DecodedFrameStatus)
            // The region name is the prefix followed by the Guid in "N" format (32 hex digits, no
            // hyphens), and it holds buffersCount slots of BufferSize bytes each.
            _writer = buffersFactory.OpenWriter(String.Format("{0}{1:N}", "DecodedFrames_", writerId), SharedMemoryFileMode.Create, BufferSize, buffersCount);
        }

        public void WriteFrame(DecodedFrameStatus info, DecodedFrame projectedFrame, CancellationToken cancelToken)
        {
            if (info == DecodedFrameStatus.Success)
            {
                var size = _frameCopier.GetSerializedSize(projectedFrame, _videoConverter);

                // The slot request is the serialized size plus the status word, and it waits up to
                // the send timeout; cancelling the token ends that wait.
                using (var bufferRef = _writer.AcquireFrame(size + 4, _sendTimeoutMs, cancelToken))
                using (var bufferRefLock = bufferRef.GetFrameData())
                {
                    Marshal.WriteInt32(bufferRefLock.Pointer, (int)info);

                    // The body view starts after the 4-byte status, so the frame data never
                    // overwrites it.
                    using (var bodyPtrRef = bufferRefLock.Slice(4))
                    {
                        _frameCopier.Serialize(projectedFrame, bodyPtrRef, _videoConverter);
                    }
                }
            }
            else
            {
                using (var bufferRef = _writer.AcquireFrame(4, _sendTimeoutMs, cancelToken))
                using (var bufferRefLock = bufferRef.GetFrameData())
                {
                    Marshal.WriteInt32(bufferRefLock.Pointer, (int)info);
                }
            }
        }

        /// <summary>
        /// Releases the shared-memory writer, which owns the mapped region.
        /// </summary>
        public void Dispose()
        {
            _writer.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
