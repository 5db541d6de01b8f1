namespace Gardalor.RawFrames
{
    public static class FrameEncodingFormatsExtensions
    {
        /// <summary>
        /// Видео-кодек под которыми могут быть кадры, зависимые от других.
        /// </summary>
        public static bool IsVideoCodecWithDependencies(this FrameEncodingFormats format)
            => format.IsH264() || format.IsMpeg4() || format.IsHevc() || format.IsMxPeg();

        /// <summary>
        /// B frames exist only for H.264 and HEVC. MPEG4 and MxPeg can depend only through P
        /// frames.
        /// </summary>
        public static bool IsDependentFrame(this FrameEncodingFormats format) => format.IsPFrame() || format.IsBFrame();

        public static bool IsIFrame(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.H264_I:
                case FrameEncodingFormats.HevcI:
                case FrameEncodingFormats.MPEG4_I:
                case FrameEncodingFormats.MxPegI:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsPFrame(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.H264_P:
                case FrameEncodingFormats.HevcP:
                case FrameEncodingFormats.MPEG4_P:
                case FrameEncodingFormats.MxPegP:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsBFrame(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.H264_B:
                case FrameEncodingFormats.HevcB:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsH264(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.H264_I:
                case FrameEncodingFormats.H264_P:
                case FrameEncodingFormats.H264_B:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsHevc(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.HevcI:
                case FrameEncodingFormats.HevcP:
                case FrameEncodingFormats.HevcB:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsMpeg4(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.MPEG4_I:
                case FrameEncodingFormats.MPEG4_P:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsMjpeg(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.MJPEG:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsMxPeg(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.MxPegI:
                case FrameEncodingFormats.MxPegP:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Names the codec without the frame type, so I, P and B frames of one codec map to the
        /// same string. Formats that match no codec return an empty string.
        /// </summary>
        public static string ToNotLocalizedString(this FrameEncodingFormats format)
        {
            if (format.IsMjpeg())
            {
                return "MJPEG";
            }
            if (format.IsMpeg4())
            {
                return "MPEG4";
            }
            if (format.IsH264())
            {
                return "H.264";
            }
            if (format.IsHevc())
            {
                return "H.265/HEVC";
            }
            if (format.IsMxPeg())
            {
                return "MxPEG";
            }

            return string.Empty;
        }
    }
}
