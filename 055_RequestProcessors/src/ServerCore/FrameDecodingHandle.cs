using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>Transcodes sound frames to G.711 u-law (the RTSP server's sound track).</summary>
    public class FrameDecodingHandle : IDisposable
    {
        private readonly VideoEncoder encoder = new VideoEncoder();

        /// <summary>The frame's sound as G.711 u-law bytes; null for a frame of another kind or format.</summary>
        public Gardalor.Common.IPixelBuffer TranscodeSound(FrameRef frame, FrameEncodingFormats outputFormat)
        {
            var data = outputFormat == FrameEncodingFormats.G711U ? encoder.Encode(frame) : null;
            return data == null ? null : RequestProcessors.NalUnitComparer.WrapBytes(System.Linq.Enumerable.ToArray(data));
        }

        public void Dispose()
        {
        }
    }

    public static class FrameDecodingServiceHandles
    {
        /// <summary>A handle that transcodes sound frames (033's G.711u encoder over PCM).</summary>
        public static FrameDecodingHandle GetDecodingHandle(this FrameDecodingService service) => new FrameDecodingHandle();
    }

    public static class FrameEncodingFormatsJpegExtensions
    {
        /// <summary>A live JPEG picture (MJPEG).</summary>
        public static bool IsLiveJpeg(this FrameEncodingFormats format) => format == FrameEncodingFormats.MJPEG;

        /// <summary>An archive JPEG picture: 029's formats have none apart from MJPEG.</summary>
        public static bool IsArchiveJpeg(this FrameEncodingFormats format) => false;
    }
}
