using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Gardalor.Config;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;

namespace Tests.PeopleCounting
{
    /// <summary>
    /// The stand-in camera's scene for the analysts' running-server tests: upright textured boxes (people-like blobs: ffmpeg's
    /// test pattern, so a moving box differs from frame to frame all over, not only at its edges) moving on a dark 160x120
    /// picture at 10 fps, each laid over at x/y expressions of the time t in seconds, as H.264 Annex-B the camera plays in a loop.
    /// </summary>
    internal static class Scene
    {
        public static byte[] Video(int frames, params (string size, string x, string y)[] people)
        {
            var graph = "color=c=0x303030:size=160x120:rate=10[p0]";
            for (var i = 0; i < people.Length; i++)
                graph += $";testsrc=size={people[i].size}:rate=10[b{i}];[p{i}][b{i}]overlay=x='{people[i].x}':y='{people[i].y}'" + (i == people.Length - 1 ? "[out0]" : $"[p{i + 1}]");
            if (people.Length == 0)
                graph = graph.Replace("[p0]", "[out0]");
            var file = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N") + ".h264");
            var start = new ProcessStartInfo("ffmpeg", $"-hide_banner -loglevel error -y -f lavfi -i \"{graph}\" -frames:v {frames} -c:v libx264 -g 5 -bf 0 -pix_fmt yuv420p -f h264 {file}")
            {
                UseShellExecute = false, RedirectStandardError = true
            };
            using (var ffmpeg = Process.Start(start))
            {
                var errors = ffmpeg.StandardError.ReadToEnd();
                if (!ffmpeg.WaitForExit(60000) || ffmpeg.ExitCode != 0)
                    throw new InvalidOperationException("ffmpeg failed: " + errors);
            }
            var video = File.ReadAllBytes(file);
            File.Delete(file);
            return video;
        }

        /// <summary>
        /// A channel of the camera with server-side motion detection and the analyst attached, with its stored settings.
        /// </summary>
        public static SecChannel Channel(StandInCamera camera, Guid analyst, object settings)
        {
            var channel = CameraKitHost.RtspChannel(camera);
            channel.IsMotionDetectorEnabled = true;
            channel.UseAnalysts = true;
            channel.AttachedAnalysts.Add(analyst);
            if (settings != null)
                channel.AnalystsSettings[analyst] = Gardalor.Util.SerializationHelper.Serialize(settings);
            return channel;
        }

        /// <summary>
        /// The built server (-instance 58) with the plug-ins (and the parts they need) and motion detection (024 with its
        /// native library: the channels' moving objects and frame processor results) in its Plugins folder, and the channels.
        /// </summary>
        public static RunningServer Server(SecChannel[] channels, params string[] plugins) =>
            new RunningServer(instance: 58, prepareApp: RunningServer.WithPlugins(
                plugins.Concat(new[] { "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" }).ToArray(), channels));

        /// <summary>The plug-in events the server's event flow logged for the channel: type name, then their fields (": A=1; B=2").</summary>
        public static List<string> Events(RunningServer server, SecChannel channel) =>
            server.Log.Split('\n').Where(l => l.Contains("Plug-in event ") && l.Contains(" on channel " + channel.Id))
                .Select(l => l.Substring(l.IndexOf("Plug-in event ") + 14).Replace(" on channel " + channel.Id, "").Trim()).ToList();

        /// <summary>Waits (at most the seconds) until the channel's logged events hold one starting with each text.</summary>
        public static List<string> WaitForEvents(RunningServer server, SecChannel channel, int seconds, params string[] starts)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            List<string> events;
            while (!starts.All(s => (events = Events(server, channel)).Any(e => e.StartsWith(s))) && DateTime.UtcNow < deadline)
                System.Threading.Thread.Sleep(500);
            return Events(server, channel);
        }
    }
}
