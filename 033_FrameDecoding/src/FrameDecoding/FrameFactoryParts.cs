using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using BufferContracts;
using Contracts;
using FrameDecoding;
using Gardalor;
using SupportServices;

namespace Contracts
{
    /// <summary>A decoding pair of one subscriber: frames decoded at once on the primary channel, or in turn on the secondary one.</summary>
    public interface IDecodingCluster : IDisposable
    {
        FrameResult SubmitFrame(Gardalor.RealTimeFrameProviding.FrameRef frame);

        DecodedVideoFrame SubmitFrameToSecondary(Gardalor.RealTimeFrameProviding.FrameRef frame, bool waitForFrame = true);
    }

    /// <summary>Decodes sound frames and re-encodes them (8 kHz, 16-bit mono), or makes silence of a decoded frame's form.</summary>
    public interface TranscoderBase : IDisposable
    {
        UndecodedData ReadG711Frame(Gardalor.RealTimeFrameProviding.FrameRef soundFrameRef);

        UndecodedData ReadEncodedFrame(Gardalor.RealTimeFrameProviding.FrameRef soundFrameRef, FrameEncodingFormats format);

        FrameResult CreateSilenceFrame(FrameResult source, double durationMs);
    }

    /// <summary>A decoded picture that can be shown (handed to a sink) or copied to a bitmap.</summary>
    public interface IFrameSource : IDisposable
    {
        bool TryVisit(IFrameSink sink);

        Bitmap ToBitmap();

        IFrameSource AsFrameSource();
    }
}

namespace BufferContracts
{
    /// <summary>
    /// A region of a shared-memory frame slot: its layout, its picture size and rotation. The
    /// views over it take their own lock of the slot; the last dispose releases the slot.
    /// </summary>
    internal class RegionSource : IDisposable
    {
        private readonly FrameSlotLayout layout;
        private readonly FrameSize size;
        private readonly int rotation;
        private readonly Action release;
        private int disposed;

        public RegionSource(FrameSlotLayout layout, FrameSize size, int rotation, Action release = null)
        {
            this.layout = layout ?? throw new ArgumentNullException(nameof(layout));
            this.size = size;
            this.rotation = rotation;
            this.release = release;
        }

        public FrameSize GetSize() => size;

        public int Rotation() => rotation;

        public FrameSlotLayout GetLayout() => layout;

        public void Dispose()
        {
            if (System.Threading.Interlocked.Exchange(ref disposed, 1) == 0)
                release?.Invoke();
        }
    }
}

namespace FrameGeometry
{
    /// <summary>Memory given by its address and length.</summary>
    public interface IPointerBuffer
    {
        IntPtr GetHandle();

        int GetLength();
    }
}

namespace FrameDecoding
{
    public static class FrameChannelExtensions
    {
        /// <summary>How long a waiting read of a decoding channel waits for its frame.</summary>
        public static readonly int ReadTimeoutMs = 10000;

        /// <summary>The channel's newest frame: waited for, or null when none is ready.</summary>
        public static Contracts.DecodedFrame ReadFrame(this Contracts.FrameChannel channel, bool waitForFrame)
        {
            return waitForFrame ? channel.WaitForFrame(ReadTimeoutMs) : channel.TakeLatestFrame();
        }

        /// <summary>A decoded frame's capture time: the camera's time stamp it carries.</summary>
        public static DateTime CaptureTime(this DecodedVideoFrameInfo info)
        {
            return info is DecodedFrame frame ? frame.Timestamp() : DateTime.MinValue;
        }
    }

    partial class FrameRegionView
    {
        /// <summary>A view of the region from offset on; it holds the region's slot while it lives.</summary>
        public FrameRegionView(RegionSource source, int offset)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _offset = offset;
            _layout = offset == 0 ? source.GetLayout() : source.GetLayout().Slice(offset);
            _buffer = _layout.GetData();
        }
    }

    /// <summary>What a rendered frame shows: its picture size and format, rotation and the decoded frame it comes from.</summary>
    class FrameRenderInfo
    {
        public FrameRenderInfo(DecodedVideoFrameInfo source, DateTime timestamp, DateTime captureTime, int width, int height,
            McPixelFormats pixelFormat, int rotationAngle)
        {
            FrameId = Guid.NewGuid();
            Timestamp = timestamp;
            CaptureTime = captureTime;
            Width = width;
            Height = height;
            PixelFormat = pixelFormat;
            RotationAngle = rotationAngle;
            if (source is DecodedFrame frame) {
                IsCompressed = frame.IsEncoded();
                EncodingFormat = frame.EncodingFormat();
            }
            PrimaryVideoType = source.RequiredTypes();
            SecondaryVideoType = source.RequiredTypes();
        }

        public Guid FrameId { get; }
        public DateTime Timestamp { get; }
        public bool IsCompressed { get; }
        public FrameEncodingFormats EncodingFormat { get; }
        public int Width { get; }
        public int Height { get; }
        public DateTime CaptureTime { get; }
        public McPixelFormats PixelFormat { get; }
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }
        public VideoRequiredTypes PrimaryVideoType { get; }
        public VideoRequiredTypes SecondaryVideoType { get; }
        public int RotationAngle { get; }
        public int ZoomLevel { get; set; }
        public int QualityLevel { get; set; }
    }

    partial class SharedFrame
    {
        DateTime DecodedFrame.Timestamp() => Timestamp;

        bool DecodedFrame.IsEncoded() => IsCompressed;

        FrameEncodingFormats DecodedFrame.EncodingFormat() => EncodingFormat;

        McPixelFormats DecodedVideoFrameInfo.PixelFormat() => PixelFormat;

        VideoRequiredTypes DecodedVideoFrameInfo.RequiredTypes() => PrimaryVideoType;
    }

    partial class PixelConverter
    {
        /// <summary>
        /// Converts a picture between two memory blocks of the same size: UYVY (4:2:2) and the packed
        /// BGR formats to 32-bit BGR.
        /// </summary>
        public void Convert(IntPtr source, BufferContracts.FrameSize sourceSize, McPixelFormats sourceFormat,
            IntPtr target, BufferContracts.FrameSize targetSize, McPixelFormats targetFormat)
        {
            int width = targetSize.Width, height = targetSize.Height;
            int sourceStride = ImageMath.ImageMath.GetStride(sourceSize.Width, PixelFormatInfo.GetPixelSize(sourceFormat));
            int targetStride = ImageMath.ImageMath.GetStride(width, 32);
            var src = new byte[sourceStride * sourceSize.Height];
            var dst = new byte[targetStride * height];
            Marshal.Copy(source, src, 0, src.Length);
            if (sourceFormat == McPixelFormats.mcUYVY) {
                for (int y = 0; y < height; y++) {
                    for (int x = 0; x < width; x++) {
                        int pair = y * sourceStride + (x / 2) * 4;
                        int u = src[pair] - 128, v = src[pair + 2] - 128, luma = src[pair + 1 + (x % 2) * 2];
                        int t = y * targetStride + x * 4;
                        dst[t] = Clamp(luma + 1.772 * u);
                        dst[t + 1] = Clamp(luma - 0.344136 * u - 0.714136 * v);
                        dst[t + 2] = Clamp(luma + 1.402 * v);
                        dst[t + 3] = 255;
                    }
                }
            } else {
                ToBgra32(src, width, height, sourceStride, sourceFormat, dst, targetStride);
            }
            Marshal.Copy(dst, 0, target, dst.Length);
        }

        private static byte Clamp(double value)
        {
            return (byte)(value < 0 ? 0 : value > 255 ? 255 : value);
        }
    }
}


namespace FrameDecoding
{
    /// <summary>
    /// The stream types of a decoding cluster's two channels: its synchronous and its asynchronous
    /// H20 decoding. No camera stream has these values.
    /// </summary>
    static class ClusterStreamTypes
    {
        public const Gardalor.IpDevices.ChannelStreamTypes SyncH20 = (Gardalor.IpDevices.ChannelStreamTypes)0x10000;
        public const Gardalor.IpDevices.ChannelStreamTypes AsyncH20 = (Gardalor.IpDevices.ChannelStreamTypes)0x20000;
    }
}
