using System;
using System.Runtime.InteropServices;
using BufferContracts;
using Contracts;
using Gardalor;
using Gardalor.Decoders.DecodingServer.Common.Serializing;
using Gardalor.DecodingSystem;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.DecodingSystem
{
    /// <summary>What a decoding pass gives a subscriber; only Success comes with a frame.</summary>
    public enum DecodedFrameStatus
    {
        Success = 0,
        Skip = 1,
        Fail = 2,
        FailOnFrameConvertion = 3,
        BufferUnderflow = 4,
        ViewingError = 5,
        ODUSeqBroken = 6,
    }
}

namespace Contracts
{
    /// <summary>A decoded frame handed to subscribers; a subscriber that keeps it takes a referenced copy.</summary>
    public interface DecodedFrame : IReferencedData, IDisposable
    {
        /// <summary>The camera's time stamp of the frame.</summary>
        DateTime Timestamp();

        /// <summary>Whether the frame still holds its encoded data only (no picture).</summary>
        bool IsEncoded();

        FrameEncodingFormats EncodingFormat();
    }

    /// <summary>
    /// A decoded picture: Data() holds Height() rows of Stride() bytes (a planar YUV picture: its planes one after another).
    /// </summary>
    public interface DecodedVideoFrame : DecodedFrame, DecodedVideoFrameInfo
    {
        int Width();

        int Height();

        McPixelFormats PixelFormat();

        byte[] Data();

        /// <summary>Bytes per row of Data().</summary>
        int Stride();

        FrameEncodingFormats EncodingFormat();
    }

    /// <summary>A decoded picture's description, as copies of it are handed on.</summary>
    public interface DecodedVideoFrameInfo
    {
        McPixelFormats PixelFormat();

        /// <summary>What the picture holds (the subscriber's required types it was made for).</summary>
        VideoRequiredTypes RequiredTypes();
    }

    /// <summary>Frames a subscriber receives as they are decoded, handed to its handlers.</summary>
    public interface DecodedAsyncDistributor : IDisposable
    {
        void AddFrameHandler(Action<DecodedFrameStatus, DecodedFrame> handler);

        void RemoveFrameHandler(Action<DecodedFrameStatus, DecodedFrame> handler);
    }

    /// <summary>Decodes the raw frames of a provider for a subscriber.</summary>
    public interface FrameDecodingService
    {
        DecodedAsyncDistributor OpenRotatedStream(IRawFramesProvider provider, ChannelStreamTypes streamType, DecoderSubscriber subscriber);
    }
}

namespace Gardalor.Decoders.DecodingServer.Common.Serializing
{
    class DecodedFrameSerializerException : Exception
    {
        public DecodedFrameSerializerException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}

namespace FrameDecoding
{
    /// <summary>
    /// Decoded pictures in shared memory: a fixed header (converted width, height, stride, pixel
    /// format, encoding format, capture time, source size) and the converted rows after it. Read
    /// back, a picture is an EncodedFrame over a copy of those bytes.
    /// </summary>
    class FrameCopier
    {
        private const int HeaderSize = 40;

        public int GetHeaderSize()
        {
            return HeaderSize;
        }

        public int GetSerializedSize(DecodedFrame frame, IVideoConverter converter)
        {
            return HeaderSize + BodySize(AsVideo(frame), converter);
        }

        /// <summary>Rows of the converted picture; a YUV 4:2:0 picture adds its two quarter-size planes.</summary>
        private static int BodySize(DecodedVideoFrame frame, IVideoConverter converter)
        {
            int size = converter.ConvertFrame(frame) * converter.ConvertorParameters.ScaledHeight;
            return frame.PixelFormat() == McPixelFormats.YuvP420 ? size * 3 / 2 : size;
        }

        public void Serialize(DecodedFrame frame, NativeBufferBase target, IVideoConverter converter)
        {
            DecodedVideoFrame video = AsVideo(frame);
            VideoConvertorParameters parameters = converter.ConvertorParameters;
            int stride = converter.ConvertFrame(video);
            if (target.Length < HeaderSize + BodySize(video, converter))
            {
                throw new DecodedFrameSerializerException("The buffer is smaller than the frame");
            }
            IntPtr header = target.Pointer;
            Marshal.WriteInt32(header, 0, parameters.ScaledWidth);
            Marshal.WriteInt32(header, 4, parameters.ScaledHeight);
            Marshal.WriteInt32(header, 8, stride);
            Marshal.WriteInt32(header, 12, (int)ConvertedFormat(video, parameters));
            Marshal.WriteInt32(header, 16, (int)video.EncodingFormat());
            Marshal.WriteInt64(header, 20, DateTime.UtcNow.ToBinary());
            Marshal.WriteInt32(header, 28, video.Width());
            Marshal.WriteInt32(header, 32, video.Height());
            using (NativeBufferView body = new NativeBufferView(header + HeaderSize, target.Length - HeaderSize, AccessGuard.CreateEmpty()))
            {
                converter.ConvertFrameTo(video, body);
            }
        }

        /// <summary>Reads a frame written by Serialize.</summary>
        public DecodedFrame Deserialize(IReferencedFrame frameData)
        {
            using (NativeBufferView data = frameData.GetFrameData())
            {
                if (data.Length < HeaderSize)
                {
                    throw new DecodedFrameSerializerException("The frame is shorter than its header");
                }
                IntPtr header = data.Pointer;
                int width = Marshal.ReadInt32(header, 0);
                int height = Marshal.ReadInt32(header, 4);
                int stride = Marshal.ReadInt32(header, 8);
                int size = (McPixelFormats)Marshal.ReadInt32(header, 12) == McPixelFormats.YuvP420 ? stride * height * 3 / 2 : stride * height;
                if (width < 0 || height < 0 || stride < 0 || data.Length - HeaderSize < size)
                {
                    throw new DecodedFrameSerializerException("The frame header does not fit its data");
                }
                byte[] pixels = new byte[size];
                Marshal.Copy(header + HeaderSize, pixels, 0, size);
                DateTime time = DateTime.FromBinary(Marshal.ReadInt64(header, 20));
                // Width() and Height() describe the pixels; the decoded size before conversion is kept as DecodedWidth/Height.
                return new EncodedFrame(Marshal.ReadInt32(header, 28), Marshal.ReadInt32(header, 32), pixels, size, stride, 0, time, DateTime.UtcNow, Guid.Empty,
                    (McPixelFormats)Marshal.ReadInt32(header, 12), width, height,
                    (FrameEncodingFormats)Marshal.ReadInt32(header, 16), VideoRequiredTypes.ImageBgrBuffer, VideoRequiredTypes.None);
            }
        }

        private static McPixelFormats ConvertedFormat(DecodedVideoFrame frame, VideoConvertorParameters parameters)
        {
            return parameters.PixelFormat == McPixelFormats.Bpp32RGBA ? McPixelFormats.Bpp32RGBA : frame.PixelFormat();
        }

        private static DecodedVideoFrame AsVideo(DecodedFrame frame)
        {
            DecodedVideoFrame video = frame as DecodedVideoFrame;
            if (video == null)
            {
                throw new DecodedFrameSerializerException("Only decoded pictures go through shared memory: " + frame?.GetType().Name);
            }
            return video;
        }
    }

    partial class NativeBufferView
    {
        /// <summary>The part of this view from offset on, holding the same lock.</summary>
        public NativeBufferView Slice(int offset)
        {
            if (offset < 0 || offset > _length)
            {
                throw new ArgumentOutOfRangeException(nameof(offset));
            }
            return new NativeBufferView(_pointer + offset, _length - offset, _refCounter);
        }
    }
}
