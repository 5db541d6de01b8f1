using System;

namespace Gardalor
{
    /// <summary>Pixel formats of decoded pictures.</summary>
    public enum McPixelFormats
    {
        YUV420P = 0,
        YUV420 = 1,
        YuvP420 = 2,
        YUY420 = 3,
        Yuv444P = 4,
        YCbCr444_Planar = 5,
        NV12 = 6,
        mcUYVY = 7,
        Gray8 = 8,
        BGR = 9,
        BGR24 = 10,
        RGB = 11,
        RGB24 = 12,
        Rgb24 = 13,
        BGRa = 14,
        BGRx = 15,
        Bgra32 = 16,
        mcBGR32 = 17,
        Bpp32RGBA = 18,
        H20 = 19,
    }

    /// <summary>Scaling interpolation of the decoders' output.</summary>
    public enum IppScaleQuality
    {
        ippNearest = 1,
        ippLinear = 2,
        ippMedium = 3,
        ippCubic = 4,
        IPPI_INTER_CUBIC = 5,
    }

    /// <summary>What a decode call is asked to produce, and what it did produce.</summary>
    [Flags]
    public enum VideoRequiredTypes
    {
        Nothing = 0,
        None = 0,
        ImageBgrBuffer = 1,
        Image8X8Buffer = 2,
        Keyframe = 4,
        PFrame = 8,
        Audio = 16,
        Analytics = 32,
        Thumbnail = 64,
        Fresh = 128,
        Alpha = 256,
        /// <summary>The decoding system's names of the 8x8-block (partial) output and of the picture.</summary>
        FirstFrameAdvanced = Image8X8Buffer,
        PermittedOnly = ImageBgrBuffer,
        FullHollStreamForPlayback = 2048,
        JpegClearFrame = 4096,
        VideoColorType = 8192,
        Decoded = 16384,
        H20 = 32768,
        VST_VIDEO_DATA = 65536,
        /// <summary>The server's real-time core's names: a channel's analysis (the picture for the analysts), its sound analysis.</summary>
        NoNeedCloneStreams = ImageBgrBuffer | Analytics,
        NoNecessaryNoSound = Audio,
    }

    /// <summary>JPEG chroma sampling.</summary>
    public enum Ipp_JPEG_SAMPLING
    {
        JS_OTHER = 0,
        JPEG_NONE = 0,
        IPP_JPEG_OTHER = 0,
        YCbCr444 = 1,
        JPEG_444 = 1,
        IPP_JPEG_444 = 1,
        YCbCr422 = 2,
        JPEG_422 = 2,
        YCbCr411 = 3,
        JPEG_411 = 3,
        JPEG_420 = 4,
    }
}

namespace Gardalor.Decoders.PlatformInvoke
{
    public enum IppDeinterlacingMethod
    {
        None = 0,
        Blend = 1,
        Median = 2,
    }
}

namespace Gardalor.PlatformInvoke.FFmpeg
{
    /// <summary>FFmpeg codec ids (the libavcodec numbering).</summary>
    public enum FFmpegCodecId
    {
        AV_CODEC_ID_NONE = 0,
        AV_CODEC_ID_H263 = 4,
        AV_CODEC_ID_MJPEG = 7,
        AV_CODEC_ID_MPEG4 = 12,
        Mpeg4 = 12,
        AV_CODEC_ID_H264 = 27,
        AV_CODEC_ID_HEVC = 173,
    }

    /// <summary>FFmpeg pixel formats (the libavutil numbering).</summary>
    public enum FFmpegPixelFormat
    {
        None = -1,
        YUV420P = 0,
        RGB24 = 2,
        BGR24 = 3,
        YUV444P = 5,
        GRAY8 = 8,
        UYVY422 = 15,
        NV12 = 23,
        RGBA = 26,
        BGRA = 28,
        BGR0 = 121,
    }

    /// <summary>libswscale scaling flags.</summary>
    [Flags]
    public enum SwsFlags
    {
        SWS_FAST_BILINEAR = 1,
        SWS_BILINEAR = 2,
        SWS_BICUBIC = 4,
        SWS_POINT = 0x10,
    }

    public static class FFmpegFormatExtensions
    {
        public static FFmpegPixelFormat ToFFmpegPixelFormat(this McPixelFormats format)
        {
            switch (format) {
                case McPixelFormats.YUV420P:
                case McPixelFormats.YUV420:
                case McPixelFormats.YuvP420:
                case McPixelFormats.YUY420:
                    return FFmpegPixelFormat.YUV420P;
                case McPixelFormats.Yuv444P:
                case McPixelFormats.YCbCr444_Planar:
                    return FFmpegPixelFormat.YUV444P;
                case McPixelFormats.NV12: return FFmpegPixelFormat.NV12;
                case McPixelFormats.mcUYVY: return FFmpegPixelFormat.UYVY422;
                case McPixelFormats.Gray8: return FFmpegPixelFormat.GRAY8;
                case McPixelFormats.BGR:
                case McPixelFormats.BGR24: return FFmpegPixelFormat.BGR24;
                case McPixelFormats.RGB:
                case McPixelFormats.RGB24:
                case McPixelFormats.Rgb24: return FFmpegPixelFormat.RGB24;
                case McPixelFormats.BGRa:
                case McPixelFormats.Bgra32:
                case McPixelFormats.mcBGR32: return FFmpegPixelFormat.BGRA;
                case McPixelFormats.BGRx: return FFmpegPixelFormat.BGR0;
                case McPixelFormats.Bpp32RGBA: return FFmpegPixelFormat.RGBA;
                default: throw new ArgumentOutOfRangeException(nameof(format));
            }
        }

        public static McPixelFormats ToMcPixelFormat(this FFmpegPixelFormat format)
        {
            switch (format) {
                case FFmpegPixelFormat.YUV420P: return McPixelFormats.YUY420;
                case FFmpegPixelFormat.YUV444P: return McPixelFormats.Yuv444P;
                case FFmpegPixelFormat.NV12: return McPixelFormats.NV12;
                case FFmpegPixelFormat.UYVY422: return McPixelFormats.mcUYVY;
                case FFmpegPixelFormat.GRAY8: return McPixelFormats.Gray8;
                case FFmpegPixelFormat.BGR24: return McPixelFormats.BGR;
                case FFmpegPixelFormat.RGB24: return McPixelFormats.RGB24;
                case FFmpegPixelFormat.BGRA: return McPixelFormats.BGRa;
                case FFmpegPixelFormat.BGR0: return McPixelFormats.BGRx;
                case FFmpegPixelFormat.RGBA: return McPixelFormats.Bpp32RGBA;
                default: throw new ArgumentOutOfRangeException(nameof(format));
            }
        }

        public static SwsFlags ToFFmpegScaleQuality(this IppScaleQuality quality)
        {
            switch (quality) {
                case IppScaleQuality.ippNearest: return SwsFlags.SWS_POINT;
                case IppScaleQuality.ippLinear: return SwsFlags.SWS_BILINEAR;
                case IppScaleQuality.ippMedium: return SwsFlags.SWS_FAST_BILINEAR;
                default: return SwsFlags.SWS_BICUBIC;
            }
        }
    }
}
