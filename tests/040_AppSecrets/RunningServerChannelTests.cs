using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using App.Client;
using AppServices;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using IpCamera;
using Tests.CameraKit;
using Xunit;

namespace Tests.RealTimeCore
{
    /// <summary>
    /// The whole channel path on the built server (README start command, -instance 51): a config with a
    /// channel of the stand-in camera (a white square moving over grey), the driver kit and the plug-ins
    /// of 003, 035, 042 and 044 and 024's motion detection in Plugins, an archive drive in the settings.
    /// </summary>
    [Collection("Licensing")]
    public class RunningServerChannelTests
    {
        [Fact]
        public void StartedServerArchivesTheStandInCamerasFramesAndItsAnalystGetsTheMovingObjectAndRaisesItsZoom()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Gardalor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var built = Path.Combine(root, "045_AppClient", "bin", "Debug", "net48");
            var app = Path.Combine(Path.GetTempPath(), "gardalor-channels-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories).Where(f => !f.Contains("/Logs/")))
            {
                var relative = file.Substring(built.Length + 1);
                if (relative.StartsWith("Config") && !relative.EndsWith("SingleServerConfig.xml") || new[] { "InitCounter", "port", "InstanceName" }.Contains(relative))
                    continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(app, relative)));
                File.Copy(file, Path.Combine(app, relative));
            }
            Directory.CreateDirectory(Path.Combine(app, "Plugins"));
            File.Copy(Path.Combine(built, "056_Mp4Boxes.dll"), Path.Combine(app, "Plugins", "056_Mp4Boxes.dll"));
            // an analyst (auto zoom) and its event type, the motion blur function and its part, motion detection with its native library
            foreach (var plugin in new[] { "003_AutoZoomPlugins.dll", "035_AutoZoom.dll", "042_MotionBlur.dll", "044_MotionBlurPlugin.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, plugin), Path.Combine(app, "Plugins", plugin));

            // a 40x40 white square crossing a grey picture, 12 pixels a frame: H.264 for the RTSP stream, MJPEG for the HTTP one
            // (an MJPEG channel through the kit, decoded in process, with its motion and zoom)
            const string square = "\"color=c=gray:s=320x240:r=10[bg];color=c=white:s=40x40:r=10[box];[bg][box]overlay=x='20+mod(n*12,240)':y=100:shortest=1\"";
            var moving = CameraKitHost.MakeVideo("-c:v libx264 -g 5 -bf 0 -pix_fmt yuv420p", "h264", 20, source: square);
            var jpegs = CameraKitHost.MakeVideo("-c:v mjpeg", "mjpeg", 20, source: square);
            using (var camera = new StandInCamera(moving, jpegs, "admin", "secret"))
            {
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;   // motion detection on the server: the channel's frames go to the analysis
                channel.Zones.Add(new MDZoneDef { Name = "whole picture", MinObjWidth = 0.05f, MinObjHeight = 0.05f });   // objects from 16x12 pixels
                var autoZoom = new Guid("87206A47-7423-4060-B4EC-A9EFC518EA78");
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(autoZoom);
                var mjpeg = CameraKitHost.MjpegChannel(camera);
                mjpeg.IsMotionDetectorEnabled = true;
                mjpeg.Zones.Add(new MDZoneDef { Name = "whole picture", MinObjWidth = 0.05f, MinObjHeight = 0.05f });
                mjpeg.UseAnalysts = true;
                mjpeg.AttachedAnalysts.Add(autoZoom);
                var dataDirectory = ServerPaths.DataDirectory;
                try
                {
                    ServerPaths.DataDirectory = app;
                    var config = new SingleServerConfigReader(Path.Combine(app, "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
                    config.Config.ChannelsConfig.AddChannel(null, channel);
                    config.Config.ChannelsConfig.AddChannel(null, mjpeg);
                    new ServerConfigReader().WriteConfig(config);
                    var written = Path.Combine(app, "Config", "SingleServerConfig.xml");
                    File.WriteAllText(written, File.ReadAllText(written).Replace("<Users />", "<Users><User><Name>op</Name><PassHash>pw</PassHash></User></Users>"));
                    var settings = ServerSettings.GetDefaultServerSettings(2);
                    settings.IsPortOpeningEnable = false; // no iptables call from a test server
                    settings.archiveDrivesList.Add(new ArchiveDriveSettings { DriveName = app + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 });
                    new ServerConfigReader().Save(settings);
                }
                finally
                {
                    ServerPaths.DataDirectory = dataDirectory;
                }

                var free = new TcpListener(System.Net.IPAddress.Loopback, 0);
                free.Start();
                var port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "045_AppClient.exe") + "\" -instance 51 -port " + port)
                {
                    UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = app
                };
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                var log = new StringBuilder();
                using (var server = Process.Start(info))
                {
                    server.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
                    server.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
                    server.BeginOutputReadLine();
                    server.BeginErrorReadLine();
                    Func<string, bool> logged = text => { lock (log) return log.ToString().Contains(text); };
                    var end = DateTime.UtcNow.AddSeconds(120);
                    while (DateTime.UtcNow < end && !server.HasExited && !(logged("first frame archived") && logged(channel.Id + "): first event AutoZoomEvent") && logged("Plug-in event AutoZoomEvent on channel " + channel.Id) && logged("Plug-in event AutoZoomEvent on channel " + mjpeg.Id)))
                        Thread.Sleep(500);
                    try
                    {
                        string output;
                        lock (log) output = log.ToString();
                        Assert.True(logged("Licence check: no licence found."), output);
                        Assert.True(logged("Driver plug-in registered"), output);
                        Assert.True(logged("Channel " + channel.Name + " (" + channel.Id + ") started."), output);
                        Assert.True(logged("Analyst " + autoZoom.ToString().ToLowerInvariant() + " started on channel " + channel.Name + "."), output);
                        Assert.True(logged(channel.Id + "): first frame archived."), output);
                        Assert.True(logged(channel.Id + "): first frame given to the analysis."), output);
                        // Each plug-in registered; the analyst gets the decoded pictures with the moving square as object
                        foreach (var id in new[] { "7ea8aaaf-58ee-444b-ba89-f44fe458de1a", "a82d87c3-7cf2-421d-aa70-4a6583d1e0c6", "d1df4d7d-05d4-4895-8327-c095b9acf7fb", "7bdcc5b6-b4ea-4878-a011-f3d4faadb4ab", "45f357f5-e3a3-4b23-a891-6d78bc327ed1" })
                            Assert.True(logged("Plug-in registered: ") && output.Split('\n').Any(l => l.Contains("Plug-in registered: ") && l.Contains("(" + id + ",")), id + "\n" + output);
                        Assert.True(logged(channel.Id + "): first decoded picture given to the analysis (320x240)."), output);
                        Assert.True(logged(mjpeg.Id + "): first decoded picture given to the analysis (320x240)."), output);
                        var lines = output.Split('\n');
                        foreach (var watched in new[] { channel, mjpeg })   // over RTSP and over HTTP MJPEG (whose pictures the kit stamps with their time)
                        {
                            var found = lines.First(l => l.Contains("Motion detection on channel " + watched.Name + " (" + watched.Id + "): first objects "));
                            var objects = found.Substring(found.IndexOf("first objects ") + 14).Trim().Split(';').Select(o => System.Windows.Rect.Parse(o.Trim())).ToList();
                            var union = objects.Aggregate(System.Windows.Rect.Union);
                            Assert.True(Math.Abs(union.Y - 100 / 240.0) < 0.02 && Math.Abs(union.Height - 40 / 240.0) < 0.02, found);   // the square's rows
                            // the first zoom is for those objects: a square 2.5 times their larger side, centred on them, moved into the picture
                            var zoom = lines.First(l => l.Contains("Plug-in event AutoZoomEvent on channel " + watched.Id + ": ZoomRect="));
                            var r = System.Windows.Rect.Parse(zoom.Substring(zoom.IndexOf("ZoomRect=") + 9).Trim());
                            double side = 2.5 * Math.Max(union.Width, union.Height);
                            double x = Math.Min(Math.Max(union.X + union.Width / 2 - side / 2, 0), 1 - side), y = Math.Min(Math.Max(union.Y + union.Height / 2 - side / 2, 0), 1 - side);
                            Assert.True(Math.Abs(r.Width - side) < 1e-6 && Math.Abs(r.Height - side) < 1e-6 && Math.Abs(r.X - x) < 1e-6 && Math.Abs(r.Y - y) < 1e-6, found + "\n" + zoom);
                        }
                        // the event went through the server's event entry into the channel (its analyser hands it to the archive)
                        Assert.True(logged(channel.Id + "): first event AutoZoomEvent (Alerts) to the archive."), output);
                        // a client's event stream and subscription: the server has their processors, and refuses both without a key
                        var auth = new Gardalor.AuthInfo { UserName = "op", Password = "pw" };
                        Assert.Equal("License error", Ask(app, new Gardalor.ClientServer.InfoChannelRequest { AuthInfo = auth }).Message);
                        Assert.Equal("Incorrect login or password", Ask(app, new Gardalor.ClientServer.InfoChannelRequest { AuthInfo = new Gardalor.AuthInfo { UserName = "op" } }).Message);
                    }
                    finally
                    {
                        if (!server.HasExited)
                        {
                            server.StandardInput.WriteLine();
                            if (!server.WaitForExit(30000))
                                server.Kill();
                        }
                    }
                    Assert.Equal(0, server.ExitCode);
                }
            }
            // the frames are in the archive's media files of the channel on the settings drive
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(app, "Archive"), "*", SearchOption.AllDirectories).Where(f => f.Contains("media")));
            try { Directory.Delete(app, true); } catch (IOException) { }
        }

        /// <summary>One request on the server's request port (first number of Config/netports); its single answer.</summary>
        private static Exception Ask(string app, object request)
        {
            var port = int.Parse(File.ReadAllText(Path.Combine(app, "Config", "netports")).Split(' ')[0]);
            using (var client = new TcpClient("127.0.0.1", port))
            {
                client.ReceiveTimeout = 20000;
                Gardalor.Network.RequestFraming.WriteObject(client.GetStream(), request);
                object answer;
                Assert.True(Gardalor.Network.RequestFraming.TryReadObject(client.GetStream(), out answer));
                return (Exception)answer;
            }
        }
    }
}
