/*
 * Backs native I/O read, write and seek callbacks with in-memory streams, and packs request
 * settings for the muxer. WritableMemoryIo collects writes in a growable MemoryStream that
 * GetBytes copies out, while ReadOnlyMemoryIo reads and seeks over a caller's array and rejects
 * writes. NativeIoBuffer copies a request's frame buffer into unmanaged memory, creates the muxer
 * from a NativeStreamConfig, and on dispose releases the muxer before freeing that memory.
 */
using SymeZo.Hls.FFmpeg.Interop;
using System;
using System.IO;

namespace CameraStreamsStatistics
{
    internal sealed class WritableMemoryIo : NativeIoBase
    {
        /// <summary>
        /// These values match FFmpeg's AVSEEK_SIZE and AVSEEK_FORCE flags: the size flag asks for
        /// the total length instead of moving, and the force flag is cleared before dispatch.
        /// </summary>
        private const int AvSeekSize = 0x10000;
        private const int AvSeekForce = 0x20000;

        private readonly IoType _type;
        private readonly MemoryStream _sourceStream;
        private bool _disposed;

        public WritableMemoryIo(IntPtr opaque, IPacketHandler packetHandler, string filePath, IoType type)
            : base(opaque, packetHandler, 1, filePath)
        {
            _type = type;
            // Starts empty and expandable; WriteNative grows it, and GetBytes or GetBufferAsArray
            // return a copy of everything written so far.
            _sourceStream = new MemoryStream();
        }

        public byte[] GetBufferAsArray()
        {
            return _sourceStream.ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _sourceStream.Close();
                    _sourceStream.Dispose();
                }
                _disposed = true;
            }
            base.Dispose(disposing);
        }

        protected override int ReadNative(IntPtr opaque, IntPtr buffer, int bufferSize)
        {
            // Caps the read at the whole stream length, not at the bytes left, and
            // MemoryStream.Read stops at the end: with a 100-byte stream at position 60 and a
            // 4096-byte native buffer, it allocates 100, copies and returns 40, then returns 0.
            var toRead = (long)Math.Min(bufferSize, _sourceStream.Length);
            byte[] managedBuffer = new byte[toRead];
            var retVal = _sourceStream.Read(managedBuffer, 0, Convert.ToInt32(toRead));
            if (retVal == 0)
            {
                return retVal;
            }

            if (retVal > 0)
            {
                System.Runtime.InteropServices.Marshal.Copy(managedBuffer, 0, buffer, retVal);
                return retVal;
            }

            return -1;
        }

        protected override int WriteNative(IntPtr opaque, IntPtr buffer, int bufferSize)
        {
            // The native bytes are written at the stream's current position, so after a seek they
            // overwrite rather than append; the full size is always reported as written.
            byte[] data = new byte[bufferSize];
            System.Runtime.InteropServices.Marshal.Copy(buffer, data, 0, bufferSize);
            _sourceStream.Write(data, 0, bufferSize);
            return bufferSize;
        }

        protected override long SeekNative(IntPtr opaque, long offset, int whence)
        {
            // Clearing the force flag lets a forced size query still match AvSeekSize; 0, 1 and 2
            // cast to SeekOrigin Begin, Current and End, and any other value makes
            // MemoryStream.Seek throw.
            whence &= ~AvSeekForce;
            if (whence == AvSeekSize)
            {
                return _sourceStream.Length;
            }

            return _sourceStream.Seek(offset, (SeekOrigin)whence);
        }

        public override byte[] GetBytes()
        {
            return _sourceStream.ToArray();
        }
    }

    internal sealed class ReadOnlyMemoryIo : NativeIoBase
    {
        private const int AvSeekSize = 0x10000;
        private const int AvSeekForce = 0x20000;

        private readonly MemoryStream _sourceStream;
        private bool _disposed;

        public ReadOnlyMemoryIo(IntPtr opaque, IPacketHandler packetHandler, byte[] sourceArray, string filePath)
            : base(opaque, packetHandler, 0, filePath)
        {
            // Wraps the caller's array without copying it, so the length is fixed and reads
            // reflect that array's current contents.
            _sourceStream = new MemoryStream(sourceArray, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _sourceStream.Close();
                    _sourceStream.Dispose();
                }
                _disposed = true;
            }
            base.Dispose(disposing);
        }

        protected override int ReadNative(IntPtr opaque, IntPtr buffer, int bufferSize)
        {
            var toRead = (long)Math.Min(bufferSize, _sourceStream.Length);
            byte[] managedBuffer = new byte[toRead];
            var retVal = _sourceStream.Read(managedBuffer, 0, Convert.ToInt32(toRead));
            if (retVal == 0)
            {
                return retVal;
            }

            if (retVal > 0)
            {
                System.Runtime.InteropServices.Marshal.Copy(managedBuffer, 0, buffer, retVal);
                return retVal;
            }

            return -1;
        }

        protected override int WriteNative(IntPtr opaque, IntPtr buffer, int bufferSize)
        {
            throw new NotSupportedException();
        }

        protected override long SeekNative(IntPtr opaque, long offset, int whence)
        {
            whence &= ~AvSeekForce;
            if (whence == AvSeekSize)
            {
                return _sourceStream.Length;
            }

            return _sourceStream.Seek(offset, (SeekOrigin)whence);
        }

        public override byte[] GetBytes()
        {
            throw new NotSupportedException();
        }
    }

    internal partial class NativeIoBuffer : IDisposable
    {
        private bool _disposed;
        private IntPtr _bufferPtr;
        private readonly IntPtr _managedBuffer;
        private readonly TimeMapper _timeMapper;

        public NativeIoBuffer(CustomIoFabric ioFabric, TimeMapper timeMapper, HlsChannelRequest request)
        {
            _timeMapper = timeMapper;
            var managedArray = request.Frame.Buffer;
            // Size is element size times element count; an empty frame buffer throws on the
            // first-element access before anything is allocated.
            var size = System.Runtime.InteropServices.Marshal.SizeOf(managedArray[0]) * managedArray.Length;
            _managedBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            System.Runtime.InteropServices.Marshal.Copy(managedArray, 0, _managedBuffer, managedArray.Length);
            var opaque = ioFabric.GetHandle();

            // The fabric handle becomes InputBuffer and the unmanaged copy becomes OutputBuffer;
            // HlsMuxerCreate takes both by reference and stores the muxer in _bufferPtr.
            var ioWrapper = new NativeStreamConfig(opaque, _managedBuffer, size, request);
            NativeHlsMuxer.HlsMuxerCreate(ref _bufferPtr, ref ioWrapper);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The muxer goes before the block it was configured with, and the finalizer runs
                // the same steps.
                NativeHlsMuxer.HlsMuxerRelease(ref _bufferPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_managedBuffer);
                _disposed = true;
            }
        }

        ~NativeIoBuffer()
        {
            Dispose(false);
        }
    }

    /// <summary>
    /// A mutable struct: changing Offset or LastTimestamp on a copy does not change the stored
    /// value.
    /// </summary>
    internal struct StreamDescriptor
    {
        public HlsStreamType StreamType;
        public int Id;
        public int Offset;
        public long StartTimestamp;
        public long LastTimestamp;
        public IntPtr Handle;
        public int Capacity;

        /// <summary>
        /// Both timestamps start at the given value, so LastTimestamp minus StartTimestamp begins
        /// at 0.
        /// </summary>
        public StreamDescriptor(HlsStreamType streamType, IntPtr handle, int capacity, int id, long timestamp)
        {
            Id = id;
            Offset = 0;

            StreamType = streamType;
            StartTimestamp = timestamp;
            LastTimestamp = timestamp;

            Handle = handle;
            Capacity = capacity;
        }
    }

    /// <summary>
    /// Passed by reference to HlsMuxerCreate; a C# struct's default sequential layout makes field
    /// order and types part of what that call receives.
    /// </summary>
    internal struct NativeStreamConfig
    {
        public IntPtr InputBuffer;
        public IntPtr OutputBuffer;
        public int BufferSize;
        public int SourceWidth;
        public int SourceHeight;
        public int SourceBitrate;
        public int SourceDepth;
        public bool IsLive;
        public int TargetWidth;
        public int TargetHeight;
        public int TargetBitrate;
        public int TargetFrameRate;
        public int TargetChannels;
        public int TargetSampleRate;

        public NativeStreamConfig(IntPtr inputBuffer,
            IntPtr outputBuffer,
            int bufferSize,
            HlsChannelRequest request)
        {
            var frame = request.Frame;
            var video = request.Video;
            InputBuffer = inputBuffer;
            OutputBuffer = outputBuffer;
            BufferSize = bufferSize;

            // Archive requests give IsLive false; all others count as live.
            IsLive = !request.IsArchiveMode;
            SourceWidth = frame.Position;
            SourceHeight = frame.Size;
            SourceBitrate = frame.Flags;
            SourceDepth = frame.Length;

            TargetWidth = video.CropTop;
            TargetHeight = video.CropBottom;
            TargetBitrate = video.Width;
            TargetFrameRate = video.Height;
            TargetChannels = video.CropLeft;
            TargetSampleRate = video.CropRight;
        }
    }
}
