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
    /// The whole channel path on the built server (README start command, -instance 41): a config with a
    /// channel of the stand-in camera, the driver kit in Plugins, an archive drive in the settings.
    /// </summary>
    [Collection("Licensing")]
    public class RunningServerChannelTests
    {
        [Fact]
        public void StartedServerArchivesTheStandInCamerasFramesAndGivesThemToTheChannelsAnalysts()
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
            foreach (var plugin in new[] { "003_AutoZoomPlugins.dll", "035_AutoZoom.dll" })   // an analyst (auto zoom) and its part
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, plugin), Path.Combine(app, "Plugins", plugin));

            using (var camera = new StandInCamera(CameraKitHost.H264(), null, "admin", "secret"))
            {
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;   // motion detection on the server: the channel's frames go to the analysis
                var autoZoom = new Guid("87206A47-7423-4060-B4EC-A9EFC518EA78");
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(autoZoom);
                var dataDirectory = ServerPaths.DataDirectory;
                try
                {
                    ServerPaths.DataDirectory = app;
                    var config = new SingleServerConfigReader(Path.Combine(app, "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
                    config.Config.ChannelsConfig.AddChannel(null, channel);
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
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "045_AppClient.exe") + "\" -instance 41 -port " + port)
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
                    while (DateTime.UtcNow < end && !server.HasExited && !(logged("first frame archived") && logged("first frame given to the analysis")))
                        Thread.Sleep(500);
                    try
                    {
                        var output = log.ToString();
                        Assert.True(logged("Licence check: no licence found."), output);
                        Assert.True(logged("Driver plug-in registered"), output);
                        Assert.True(logged("Channel " + channel.Name + " (" + channel.Id + ") started."), output);
                        Assert.True(logged("Analyst " + autoZoom.ToString().ToLowerInvariant() + " started on channel " + channel.Name + "."), output);
                        Assert.True(logged(channel.Id + "): first frame archived."), output);
                        Assert.True(logged(channel.Id + "): first frame given to the analysis."), output);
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
