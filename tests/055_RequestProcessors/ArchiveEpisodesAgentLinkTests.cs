extern alias rp055;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using rp = rp055::RequestProcessors;
using EpisodeStatus = rp055::Gardalor.ArchiveEpisodes.ArchiveEpisodeDownloadStatus;
using UploadStatus = rp055::Gardalor.ArchiveEpisodes.ArchiveEpisodeUploadStatus;

namespace Tests.ArchiveRequests
{
    /// <summary>
    /// The server's link to the archive-episodes agent: 002's agent (net10.0, its own process, on a port
    /// of its appsettings.json) in front of the long-term archive stand-in (stubs/ArchiveHub). The server's episode source
    /// (ArchiveEpisodeClient over ArchiveAgentFactory's WebSocket session) uploads an episode and downloads it back.
    /// </summary>
    [Collection("Licensing")]
    public class ArchiveEpisodesAgentLinkTests
    {
        private static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static Process Start(string dll, string workingDirectory, string arguments, int port)
        {
            var process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments)
                { WorkingDirectory = workingDirectory, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            for (var i = 0; i < 300; i++, Thread.Sleep(100))
                try { using (new TcpClient("127.0.0.1", port)) return process; } catch (SocketException) { }
            process.Kill();
            throw new TimeoutException(dll + " did not listen on " + port);
        }

        private class Config : ICommonConfigController
        {
            public CommonConfig Common = new CommonConfig("");
            public CommonConfig GetCommonConfig() => Common;
            public event Action ConfigOnServerChanged;
            public void OnConfigChangedCritical() => ConfigOnServerChanged?.Invoke();
        }

        /// <summary>The episode's frames, as the server's archive reader gives them.</summary>
        private class Frames : rp.IRawFrameReader, rp.IArchiveFrameOpener
        {
            private readonly Queue<RawFrameWrapper> frames;
            private RawFrameWrapper current;
            public Frames(IEnumerable<RawFrameWrapper> frames) => this.frames = new Queue<RawFrameWrapper>(frames);
            public rp.IRawFrameReader OpenFrame(rp.EpisodeUploadRequest request, CancellationToken token) => this;
            public RawFrameWrapper CurrentFrame() => current;
            public Task<bool> MoveNextAsync() => Task.FromResult(frames.Count > 0 && (current = frames.Dequeue()) != null);
            public void Dispose() { }
        }

        [Fact]
        public void AnEpisodeIsUploadedThroughTheAgentAndDownloadedBack()
        {
            var hubPort = FreePort();
            var agentPort = FreePort();
            var agentDirectory = Path.Combine(Path.GetTempPath(), "h055-agent-" + Guid.NewGuid().ToString("N"));
            // The agent reads the port from the appsettings.json beside it: a copy of it with a free port.
            var agentBuild = Path.Combine(Root(), "002_Gardalor/bin/Debug/net10.0");
            foreach (var file in Directory.GetFiles(agentBuild, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(agentDirectory, file.Substring(agentBuild.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.WriteAllText(Path.Combine(agentDirectory, "appsettings.json"), File.ReadAllText(Path.Combine(agentBuild, "appsettings.json")).Replace("5077", agentPort.ToString()));
            var oldPort = DebugParams.Instance.DebugServicesParams.ArchiveEpisodesAgentPort;
            Process hub = null, agent = null;
            try
            {
                hub = Start(Path.Combine(Root(), "stubs/ArchiveHub/bin/Debug/net10.0/ArchiveHubStandIn.dll"), agentDirectory,
                    "http://127.0.0.1:" + hubPort + " agent:secret", hubPort);
                agent = Start(Path.Combine(agentDirectory, "ArchiveEpisodesAgent.dll"), agentDirectory, "", agentPort);
                DebugParams.Instance.DebugServicesParams.ArchiveEpisodesAgentPort = agentPort;

                var config = new Config();
                config.Common.ArchiveServiceSettings.IsArchiveServiceEnabled = true;
                config.Common.ArchiveServiceSettings.ArchiveServiceUrl = "http://127.0.0.1:" + hubPort;
                config.Common.ArchiveServiceSettings.Credential = new Logging.BasicAuthorizationCredentials { Login = "agent", Password = "secret" };
                var sent = Enumerable.Range(0, 25).Select(i => RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame
                    { TimeStamp = new DateTime(2026, 1, 2, 3, 4, 0, DateTimeKind.Utc).AddSeconds(i), UndecodedRefData = new ArchiveKeys.ChunkBytes(new byte[] { 0, 0, 0, 1, 0x65, (byte)i }) })).ToList();
                var source = new rp.ArchiveEpisodeClient(new rp.ArchiveAgentFactory(new rp055::ServerCore.AgentSettings()), new Frames(sent), config);

                var upload = new rp.EpisodeUploadRequest();
                upload.SetEpisodeId(4711);
                upload.SetCameraId(Guid.NewGuid());
                using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
                    Assert.Equal(UploadStatus.Success, source.OpenEpisodeAsync(upload, timeout.Token).Result);

                var receiverParams = new ArchiveFramesReceiverParams(Guid.NewGuid(), Guid.NewGuid(), new FrameLink(Guid.NewGuid(), DateTime.UtcNow, null), null,
                    Guid.NewGuid(), true, 1.0, false, false, false, false, Gardalor.NewArchive.SearchTypes.Nearest, false);
                var download = source.StartFrameDownloadAsync(receiverParams, 16, 4711, CancellationToken.None).Result;
                var received = new List<RawFrameWrapper>();
                while (download.WaitForStatusAsync().Result == EpisodeStatus.InProcess)
                    received.Add((RawFrameWrapper)download.Payload());
                Assert.Equal(EpisodeStatus.EndOfFragment, download.Status());
                Assert.Equal(sent.Select(f => f.TimeStamp), received.Select(f => f.TimeStamp));
                Assert.Equal(sent.Select(f => f.UndecodedRefData.GetPixels()), received.Select(f => f.UndecodedRefData.GetPixels()));
            }
            finally
            {
                DebugParams.Instance.DebugServicesParams.ArchiveEpisodesAgentPort = oldPort;
                foreach (var process in new[] { agent, hub }.Where(p => p != null && !p.HasExited))
                    process.Kill();
                try { Directory.Delete(agentDirectory, true); } catch (IOException) { }
            }
        }

        /// <summary>
        /// The queue worker (started by a config change with the archive service on) asks the archive service's
        /// queue-status for this server a minute later; its ready episode goes to the episode source (the link above), and
        /// the result is published as the channel's EpisodeUploadCompletedEvent for its user.
        /// </summary>
        [Fact]
        public void TheQueueWorkerUploadsTheEpisodeWhoseTurnItIs()
        {
            var port = FreePort();
            var serverId = Guid.NewGuid();
            var camera = Guid.NewGuid();
            var user = Guid.NewGuid();
            var asked = new List<string>();
            var uploaded = new List<rp.EpisodeUploadRequest>();
            var published = new List<CoreEvent>();
            using (var service = new HttpListener())
            {
                service.Prefixes.Add("http://127.0.0.1:" + port + "/");
                service.Start();
                Task.Run(() =>
                {
                    while (service.IsListening)
                    {
                        var context = service.GetContext();
                        lock (asked)
                            asked.Add(context.Request.Url.PathAndQuery + " " + context.Request.Headers["Authorization"]);
                        var body = System.Text.Encoding.UTF8.GetBytes(asked.Count > 1 ? "{\"Status\":2}" : "{\"Status\":1,\"CurrentReadyToUploadEpisode\":{\"Id\":4711,\"CameraId\":\""
                            + camera + "\",\"UserId\":\"" + user + "\",\"EndTimeUtc\":\"2026-01-02T03:05:00Z\",\"ActualEndTimeUtc\":\"2026-01-02T03:04:30Z\"}}");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });
                rp055::ServerCore.ServerCoreAccessor.SetCore(Answers.Of<rp055::ServerCore.IServerCore>(m => m == "GetServerId" ? (object)serverId : null));
                var source = Answers.OfCalls<rp.IArchiveFramesSource>(call =>
                {
                    lock (uploaded) uploaded.Add((rp.EpisodeUploadRequest)call.Args[0]);
                    return Task.FromResult(UploadStatus.Success);
                });
                var config = new Config();
                config.Common.ArchiveServiceSettings.IsArchiveServiceEnabled = true;
                config.Common.ArchiveServiceSettings.ArchiveServiceUrl = "http://127.0.0.1:" + port;
                config.Common.ArchiveServiceSettings.Credential = new Logging.BasicAuthorizationCredentials { Login = "agent", Password = "secret" };
                var events = Answers.OfCalls<rp055::ServerCore.IEventPublisher>(call => { lock (published) published.Add((CoreEvent)call.Args[0]); return null; });
                using (var worker = new rp.ArchiveQueueWorker(config, source, new rp055::ServerCore.ApiClientFactory(), events))
                {
                    config.OnConfigChangedCritical();
                    for (var i = 0; i < 900 && published.Count == 0; i++)
                        Thread.Sleep(100);
                }
                service.Stop();
            }
            Assert.StartsWith("/api/v1/queue-status?serverid=" + serverId + " Basic ", asked.First());
            var episode = Assert.Single(uploaded);
            Assert.Equal((4711L, camera, new DateTime(2026, 1, 2, 3, 4, 30)), (episode.GetEpisodeId(), episode.GetCameraId(), episode.GetActualEndTimeUtc().ToUniversalTime()));
            var done = Assert.Single(published);
            Assert.Equal(camera, done.ChannelId);
            Assert.IsType<rp055::ServerCore.EpisodeUploadCompletedEvent>(done.RawEvent);
        }
    }
}
