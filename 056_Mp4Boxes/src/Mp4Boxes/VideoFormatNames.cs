/*
 * Maps a video stream format to a display name. Any value without a case, including undefined enum
 * numbers, returns "Not Selected" rather than throwing as CodecSettings.CreateCodec does.
 */
using Gardalor.Config;

namespace Mp4Boxes
{
    public class VideoFormatNames
    {
        public static string GetFormatName(VideoStreamFormats format)
        {
            switch (format)
            {
                case VideoStreamFormats.Hevc:
                    return "HEVC - H.265";
                case VideoStreamFormats.H264:
                    return "H264";
                case VideoStreamFormats.MJPEG:
                    return "MJPEG";
                case VideoStreamFormats.MPEG4_Part2:
                    return "MPEG4";
                case VideoStreamFormats.MxPeg:
                    return "MxPEG";
                default:
                    return "Not Selected";
            }
        }
    }
}
