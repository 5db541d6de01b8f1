using System;
using System.Diagnostics;
using System.IO;

namespace Tests.FrameDecoding
{
    /// <summary>Encoded test frames made with Debian's ffmpeg: one solid-colour picture per call.</summary>
    internal static class FrameSamples
    {
        /// <summary>One H.264 access unit (SPS, PPS, IDR) in Annex-B form.</summary>
        public static byte[] H264(int width, int height, string color = "red")
        {
            return Make(width, height, color, "-c:v libx264 -tune zerolatency -pix_fmt yuv420p -bsf:v h264_mp4toannexb -f h264", "h264");
        }

        /// <summary>One HEVC access unit (VPS, SPS, PPS, IDR) in Annex-B form.</summary>
        public static byte[] Hevc(int width, int height, string color = "red")
        {
            return Make(width, height, color, "-c:v libx265 -tune zerolatency -x265-params log-level=none:bframes=0 -pix_fmt yuv420p -f hevc", "hevc");
        }

        /// <summary>One MPEG-4 part 2 key frame (VOL header and VOP) as an elementary stream.</summary>
        public static byte[] Mpeg4(int width, int height, string color = "red")
        {
            return Make(width, height, color, "-c:v mpeg4 -f m4v", "m4v");
        }

        /// <summary>One JPEG picture, as an MJPEG camera sends it (4:2:0, or the chroma sampling of pixelFormat).</summary>
        public static byte[] Mjpeg(int width, int height, string color = "red", string pixelFormat = "yuvj420p")
        {
            return Make(width, height, color, "-c:v mjpeg -pix_fmt " + pixelFormat + " -f mjpeg", "jpg");
        }

        private static byte[] Make(int width, int height, string color, string codec, string extension)
        {
            string file = Path.Combine(Path.GetTempPath(), "gardalor-" + Guid.NewGuid().ToString("N") + "." + extension);
            var info = new ProcessStartInfo("ffmpeg",
                $"-hide_banner -loglevel error -y -f lavfi -i color=c={color}:s={width}x{height} -frames:v 1 {codec} \"{file}\"") {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(info)) {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0) {
                    throw new InvalidOperationException("ffmpeg failed: " + errors);
                }
            }
            try {
                return File.ReadAllBytes(file);
            }
            finally {
                File.Delete(file);
            }
        }
    }
}
