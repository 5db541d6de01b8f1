using Gardalor;
using Gardalor.RawFrames;

namespace ArchiveCommon
{
    public static class EncodingFormatHelper
    {
        /// <summary>
        /// P and B frames: they need the frames before them to be decoded.
        /// </summary>
        public static bool IsDependentFormat(FrameEncodingFormats format) => format.IsDependentFrame();

        /// <summary>
        /// Video formats whose every frame is a picture on its own (MJPEG, BMP).
        /// </summary>
        public static bool IsIntraOnlyFormat(FrameEncodingFormats format) => format == FrameEncodingFormats.MJPEG || format == FrameEncodingFormats.BMP;

        /// <summary>
        /// Formats that never depend on another frame: intra-only video and sound.
        /// </summary>
        public static bool IsSelfContainedFormat(FrameEncodingFormats format) => IsIntraOnlyFormat(format) || !format.IsVideoCodecWithDependencies();
    }
}
