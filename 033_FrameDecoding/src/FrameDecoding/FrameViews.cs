using System;
using Gardalor;
using Gardalor.DirectView.Base;

namespace Contracts
{
    /// <summary>A frame handed out by the decoding system; it releases its frame when disposed.</summary>
    public interface IFrameBase : IDisposable
    {
    }

    /// <summary>A reference to a decoded frame that can be copied (each copy holds the frame).</summary>
    public interface IReferencedCopy : IReferencedData
    {
    }

    /// <summary>A frame view that can be cloned for another reader.</summary>
    public interface IFrameClone : IDisposable
    {
    }

    /// <summary>Visits a frame view when it is cloned.</summary>
    public interface IFrameVisitor
    {
        IFrameClone Visit(IFrameSource frame);
    }

    /// <summary>Shows a decoded picture that sits in a device buffer.</summary>
    public interface IFrameSink
    {
        bool Present(DateTime timestamp, IDirectViewDeviceBuffer buffer);

        /// <summary>Takes a picture in memory: its size, rotation, pixel format and first byte.</summary>
        bool Consume(DateTime timestamp, int width, int height, int rotationAngle, McPixelFormats pixelFormat, IntPtr data);
    }

    /// <summary>A decoded sound frame as subscribers get it.</summary>
    public interface FrameResult : IDisposable
    {
        int SamplesPerSecond();

        int Channels();

        int BitsPerSample();

        byte[] Data();
    }

    /// <summary>A decoded picture whose pixels a device buffer can show directly.</summary>
    public interface DecodedFrame2 : IDisposable
    {
    }
}

namespace FrameDecoding
{
    partial class SharedMemoryFrame
    {
        DateTime Contracts.DecodedFrame.Timestamp() => Timestamp;

        /// <summary>A shared-memory frame always holds a decoded picture.</summary>
        bool Contracts.DecodedFrame.IsEncoded() => false;

        FrameEncodingFormats Contracts.DecodedFrame.EncodingFormat() => EncodingFormat;

        McPixelFormats Contracts.DecodedVideoFrameInfo.PixelFormat() => PixelFormat;

        VideoRequiredTypes Contracts.DecodedVideoFrameInfo.RequiredTypes() => RequiredTypes;
    }

    partial class EncodedFrame
    {
        /// <summary>The camera's time stamp: the capture time.</summary>
        public DateTime Timestamp() => CaptureTime();
    }
}

namespace FrameDecoding
{
    partial class VideoFrameView
    {
        /// <summary>Bytes per row of Data(): rows of whole pixels, rounded up to 4 bytes.</summary>
        public int Stride() => ImageMath.ImageMath.GetStride(Width(), SupportServices.PixelFormatInfo.GetPixelSize(PixelFormat()));
    }

    partial class ReferencedFrame
    {
        /// <summary>Bytes per row of Data(): rows of whole pixels, rounded up to 4 bytes.</summary>
        public int Stride() => ImageMath.ImageMath.GetStride(Width(), SupportServices.PixelFormatInfo.GetPixelSize(PixelFormat()));
    }
}

namespace FrameDecoding
{
    using Gardalor.RawFrames;

    /// <summary>What the decoding system asks about a frame's encoding format.</summary>
    internal static class EncodingFormatHelper
    {
        public static bool IsVideoWithDependencies(FrameEncodingFormats format) => format.IsVideoCodecWithDependencies();

        public static bool IsMjpeg(FrameEncodingFormats format) => format.IsMjpeg();

        public static bool IsKeyFrame(FrameEncodingFormats format) => format.IsIFrame();

        public static bool IsVideo(FrameEncodingFormats format) => format.IsMjpeg() || format.IsVideoCodecWithDependencies() || format == FrameEncodingFormats.BMP;

        /// <summary>A compressed video format (a BMP picture is not).</summary>
        public static bool IsEncoded(FrameEncodingFormats format) => format.IsMjpeg() || format.IsVideoCodecWithDependencies();

        public static bool IsCompressed(FrameEncodingFormats format) => IsEncoded(format);

        /// <summary>Formats a GPU decoder takes: H.264 and HEVC.</summary>
        public static bool SupportsHardwareDecoding(FrameEncodingFormats format) => format.IsH264() || format.IsHevc();

        public static bool IsHardwareFormat(FrameEncodingFormats format) => SupportsHardwareDecoding(format);

        /// <summary>Only a BMP picture can carry an alpha channel.</summary>
        public static bool SupportsAlpha(FrameEncodingFormats format) => format == FrameEncodingFormats.BMP;
    }
}
