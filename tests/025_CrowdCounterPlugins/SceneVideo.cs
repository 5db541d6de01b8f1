using System;
using System.Diagnostics;
using System.IO;

namespace Tests.CrowdCounter
{
    /// <summary>
    /// A scene for the stand-in camera: H.264 (Annex-B, 160x120, 10 frames a second) that ffmpeg
    /// renders from a filter graph of its own sources (color, noise, overlay...).
    /// </summary>
    internal static class SceneVideo
    {
        public static byte[] Make(string filterGraph)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".h264");
            var start = new ProcessStartInfo("ffmpeg", "-hide_banner -loglevel error -y -filter_complex \"" + filterGraph + "\" -c:v libx264 -g 5 -bf 0 -pix_fmt yuv420p -f h264 " + file)
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                var errors = process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException("ffmpeg did not finish the scene");
                }
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("ffmpeg failed: " + errors.Result);
            }
            var data = File.ReadAllBytes(file);
            File.Delete(file);
            return data;
        }
    }
}
