/*
 * Maps a video stream format to the byte marker that starts its frames: H263, MPEG4_Part2 and H264
 * each get their own marker, and every other format gets null.
 */
using System;
using Gardalor.Config;

namespace Mp4Boxes
{
    /// <summary>
    /// Класс, определяющий границу кадров для разных видов данных
    /// </summary>
    public class StartMarkerProvider
    {
        /// <summary>
        /// Начальный маркер кадра
        /// </summary>
        [Obsolete("Устарело от 21.10.2013. Используй нужный маркер явно. Например, PluginCommon.H264StartMarker")]
        public static byte[] GetStartMarker(VideoStreamFormats format)
        {
            // H263 is matched by the enum value's name text rather than by an enum constant.
            if (format.ToString() == "H263")
                return CommandCodes.H263StartMarker;
            else if (format == VideoStreamFormats.MPEG4_Part2)
                return Mpeg4FrameParser.StartCode;
            else if (format == VideoStreamFormats.H264)
                return H264FrameAssembler.StartCode;

            return null;
        }
    }
}
