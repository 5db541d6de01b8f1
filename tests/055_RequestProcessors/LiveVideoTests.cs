extern alias rp055;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.LiveVideo
{
    public class LiveVideoTests
    {
        /// <summary>Any interface, each call answered by the function (by its method name).</summary>
        /// <summary>A camera whose main video stream sends a JPEG picture every 50 ms while open.</summary>
        private class JpegCamera : ICameraService
        {
            public static readonly byte[] Jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 4, 0xFF, 0xD9 };
            private volatile bool open;
            public event Action<ChannelStreamTypes, Gardalor.Frames.RawFrame> FrameReceived;
            public object CreatePTZController() => null;
            public object CreateAnalyticEventsService() => null;
            public void StartStream(ChannelStreamTypes streamType)
            {
                open = true;
                new Thread(() => { for (int i = 0; i < 400 && open; i++, Thread.Sleep(50)) FrameReceived?.Invoke(streamType, new Gardalor.Frames.Video.RawMJPEGFrame(new Mp4Boxes.ByteBuffer(Jpeg)) { TimeStamp = DateTime.UtcNow }); }) { IsBackground = true }.Start();
            }
            public void StopStream(ChannelStreamTypes streamType) => open = false;
            public void Dispose() => open = false;
        }

        /// <summary>A response body that fails its writes once the client has gone.</summary>
        private class ClientStream : MemoryStream
        {
            public volatile bool Gone;
            public string Text { get { lock (this) return Encoding.ASCII.GetString(ToArray()); } }
            public override void Write(byte[] buffer, int offset, int count)
            {
                if (Gone)
                    throw new IOException("client gone");
                lock (this) base.Write(buffer, offset, count);
            }
        }

        private static void Serve(sc.RequestProcessorBase processor, string path, Stream output)
        {
            var request = new sc.ServerRequestInfo("GET", new Uri("http://127.0.0.1:8080/" + path), new NameValueCollection(), new MemoryStream(),
                new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000));
            processor.Attach(request, new sc.ResponseWrapper(output), new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), null,
                new AuthInfo { UserName = "op", Password = "pw" });
            processor.Run();
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (var deadline = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < deadline; Thread.Sleep(50))
                if (condition())
                    return true;
            return false;
        }

        /// <summary>
        /// mjpeg (live): the channel's frames are streamed as multipart JPEG parts while the client reads; when it
        /// leaves, the stream's queue leaves the channel. Refused: a server that is not active, an unknown channel,
        /// a user without live rights.
        /// </summary>
        [Fact]
        public void MjpegStreamsTheChannelsLiveFrames()
        {
            var gate = new SecChannel { Id = Guid.NewGuid(), Name = "Gate" };
            var channel = new RealTimeCameraChannel(gate) { CameraService = new JpegCamera() };
            var state = ServerStates.Active;
            var may = true;
            var reader = Answers.Of<IChannelsConfigReader>(m => m == "get_SecChannels" ? (object)new[] { gate } : new global::ServerCore.ChannelFullConfig { ChDef = gate });
            Func<sc.RequestProcessorBase> mjpeg = () => new rp.MjpegRequestProcessor(new sc.RequestContext(), new sc.FrameDecodingService(),
                new sc.ArchiveFramesReceiverFabric(), Answers.Of<IAuthorizator>(m => may), reader);
            sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetServerState" ? (object)state : channel));
            var output = new ClientStream();
            var streaming = new Thread(() => Serve(mjpeg(), "mjpeg?channel=Gate", output));
            try
            {
                streaming.Start();
                Assert.True(WaitFor(() => output.Text.Split(new[] { "--myboundary\r\nContent-Type: image/jpeg" }, StringSplitOptions.None).Length > 3), output.Text);
                Assert.Contains("Content-Length: " + JpegCamera.Jpeg.Length + "\r\n\r\n" + Encoding.ASCII.GetString(JpegCamera.Jpeg), output.Text);
                output.Gone = true;
                Assert.True(streaming.Join(10000));

                var answer = new MemoryStream();
                reader = Answers.Of<IChannelsConfigReader>(m => null);
                Serve(mjpeg(), "mjpeg?channelid=" + Guid.NewGuid(), answer);
                Assert.Contains("Channel is not found", Encoding.UTF8.GetString(answer.ToArray()));
                may = false;
                reader = Answers.Of<IChannelsConfigReader>(m => m == "get_SecChannels" ? (object)new[] { gate } : new global::ServerCore.ChannelFullConfig { ChDef = gate });
                answer = new MemoryStream();
                Serve(mjpeg(), "mjpeg?channel=Gate", answer);
                Assert.Contains("Access denied", Encoding.UTF8.GetString(answer.ToArray()));
                state = ServerStates.LicenseError;
                answer = new MemoryStream();
                Serve(mjpeg(), "mjpeg?channel=Gate", answer);
                Assert.Contains("Server state is not active", Encoding.UTF8.GetString(answer.ToArray()));
            }
            finally
            {
                output.Gone = true;
                streaming.Join(10000);
                sc.ServerCoreAccessor.SetCore(null);
                channel.Dispose();
            }
        }

        private class NoConfig : ICommonConfigReader
        {
            public CommonConfig GetCommonConfig() => new CommonConfig("");
        }

        private class OneSize : global::ArchiveStorage.IItemSizeProvider
        {
            public double GetSize(Guid itemId) => 1;
        }

        private class ArchiveHost : global::ArchiveCommon.IArchiveHostCore
        {
            public readonly ServerSettings Settings = new ServerSettings();
            public void SubscribeEvents(Guid subscriberId, SystemEventsSubscriber subscriber) { }
            public void UnsubscribeEvents(Guid subscriberId) { }
            public void PublishEvent(CoreEvent coreEvent) { }
            public ServerSettings GetServerSettings() => Settings;
            public bool IsSimulationMode => false;
            public bool IsParticipationMode => false;
            public global::ArchiveCommon.ArchiveInfo2 GetArchiveInfo() => new global::ArchiveCommon.ArchiveInfo2(null);
        }

        /// <summary>An archive (014) on a temporary drive, started with the channel.</summary>
        private static global::ArchiveStorage.ArchiveManager StartArchive(Gardalor.Archiving.ArchiveConfig config, ArchiveDriveSettings drive, SecChannel channel)
        {
            var settings = new global::ArchiveCommon.ArchiveSettings();
            var archive = new global::ArchiveStorage.ArchiveManager(config, true, settings, new global::ArchiveCommon.FrameDecodingService(), new NoConfig());
            archive.AddArchive(global::ArchiveStorage.ArchiveManager.LocalArchiveId, true);
            global::ArchiveStorage.ArchiveDriveProcessor.LoadArchiveFromDrives(archive, new OneSize(), new List<ArchiveDriveSettings> { drive }, new List<ArchiveDriveSettings>(),
                new List<Guid>(), new List<string>(), config, global::ArchiveStorage.ArchiveManager.LocalArchiveId);
            var host = new ArchiveHost();
            host.Settings.archiveDrivesList.Add(drive);
            global::ArchiveCommon.ArchiveTimeSourceProvider.SetCore(host);
            Assert.True(archive.AddChannel(global::ArchiveStorage.ArchiveManager.LocalArchiveId, channel.Id, channel.Name, Gardalor.Archiving.ArchiveChannelType.Camera,
                global::ArchiveStorage.ThinningPlan.Create(channel, new global::ArchiveCommon.ArchiveOptions())));
            archive.StartWorker();
            Assert.True(WaitFor(() => archive.LoadState() == ArchiveSystemState.Working));
            return archive;
        }

        /// <summary>
        /// mjpeg (archive mode): the channel's recorded frames from the key frame before the start time on (from before the
        /// recording: from its start), as multipart JPEG parts; the stream ends with the archive.
        /// </summary>
        [Fact]
        public void MjpegPlaysTheChannelsArchive()
        {
            var root = Path.Combine(Path.GetTempPath(), "h055-mjpeg-" + Guid.NewGuid().ToString("N"));
            var oldFolder = global::ArchiveCommon.ArchivePaths.DataFolder;
            global::ArchiveCommon.ArchivePaths.DataFolder = Path.Combine(root, "data");
            var gate = new SecChannel { Id = Guid.NewGuid(), Name = "Gate", ArchiveEnabled = true, ArchiveMinDeepnessInDays = 1, ArchiveMaxDeepnessInDays = 30 };
            var drive = new ArchiveDriveSettings { DriveName = Path.Combine(root, "d") + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 };
            Directory.CreateDirectory(drive.DriveName);
            var config = new Gardalor.Archiving.ArchiveConfig();
            var t0 = DateTime.UtcNow.AddSeconds(-30);
            try
            {
                global::ArchiveStorage.ArchiveDriveProcessor.ProcessArchiveDrives(new global::ArchiveCommon.ArchiveSettings(), new List<ArchiveDriveSettings>(), new List<ArchiveDriveSettings> { drive },
                    new List<Guid>(), new List<string>(), config, global::ArchiveStorage.ArchiveManager.LocalArchiveId);
                var archive = StartArchive(config, drive, gate);
                var task = archive.CreateArchiveTask(Gardalor.NewArchive.ArchiveTypes.Video, gate.Id);
                var sequence = Guid.NewGuid();
                for (var i = 0; i < 6; i++)
                {
                    var wrapper = RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawMJPEGFrame(new Mp4Boxes.ByteBuffer(JpegCamera.Jpeg)) { TimeStamp = t0.AddMilliseconds(100 * i) });
                    wrapper.Id = new FrameId { SeqId = sequence, NumInSeq = i };
                    Assert.True(task.TryArchiveFrame(wrapper));
                }
                Assert.True(archive.StopWorker(20000));
                archive = StartArchive(config, drive, gate);
                var reader = Answers.Of<IChannelsConfigReader>(m => m == "get_SecChannels" ? (object)new[] { gate } : new global::ServerCore.ChannelFullConfig { ChDef = gate });
                sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetServerState" ? (object)ServerStates.Active : m == "GetArchiveService" ? archive : null));
                Func<DateTime, string> play = start =>
                {
                    var output = new MemoryStream();
                    Serve(new rp.MjpegRequestProcessor(new sc.RequestContext(), new sc.FrameDecodingService(), new sc.ArchiveFramesReceiverFabric(), Answers.Of<IAuthorizator>(m => true), reader),
                        "mjpeg?mode=archive&speed=1.5&channel=Gate&starttime=" + Uri.EscapeDataString(start.ToString("o")), output);
                    return Encoding.ASCII.GetString(output.ToArray());
                };
                var text = play(t0.AddMilliseconds(250));
                Assert.InRange(text.Split(new[] { "--myboundary\r\nContent-Type: image/jpeg" }, StringSplitOptions.None).Length - 1, 3, 6);
                Assert.Contains("Content-Length: " + JpegCamera.Jpeg.Length + "\r\n\r\n" + Encoding.ASCII.GetString(JpegCamera.Jpeg), text);
                // From before the recording: the recording from its start (the search's end may cut its last picture).
                Assert.InRange(play(t0.AddSeconds(-8)).Split(new[] { "--myboundary\r\nContent-Type: image/jpeg" }, StringSplitOptions.None).Length - 1, 5, 6);
                archive.StopWorker(20000);
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                global::ArchiveCommon.ArchiveTimeSourceProvider.SetCore(null);
                global::ArchiveCommon.ArchivePaths.DataFolder = oldFolder;
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }

        private class Settings : rp.IServerSettingsCache
        {
            public ServerSettings Value;
            public ServerSettings GetCachedServerSettings() => Value;
        }

        /// <summary>
        /// hls: the request goes on to the server's gateway (its port in the server settings) with the client's query
        /// and localrequest=true, and the gateway's answer comes back; a forbidden gateway, or none, is answered as such.
        /// </summary>
        [Fact]
        public void HlsIsServedThroughTheServersGateway()
        {
            using (var gateway = new Tests.RequestProcessors.GatewayStandIn())
            {
                var settings = new Settings { Value = ServerSettings.GetDefaultServerSettings(1) };
                settings.Value.GatewaySettings.Port = gateway.Port;
                sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => settings.Value));
                Func<string> hls = () =>
                {
                    var body = new MemoryStream();
                    Serve(new rp.HlsProxyRequestProcessor(settings, new sc.ApiClientFactory()), "hls/index.m3u8?channelid=7", body);
                    return Encoding.UTF8.GetString(body.ToArray());
                };
                try
                {
                    Assert.EndsWith("\r\n\r\nGET /hls/index.m3u8?channelid=7&localrequest=true HTTP/1.1", hls());
                    // A gateway that does not answer: an error comes back, not an empty reply.
                    settings.Value.GatewaySettings.Port = 1;
                    Assert.StartsWith("HTTP/1.1 500", hls());
                    settings.Value.GatewaySettings.ForbidGateway = true;
                    Assert.EndsWith("\r\n\r\nSymeZo is forbidden", hls());
                    settings.Value.GatewaySettings = new global::ServerCore.GatewaySettings();
                    Assert.EndsWith("\r\n\r\nNo end point", hls());
                }
                finally
                {
                    sc.ServerCoreAccessor.SetCore(null);
                }
            }
        }

        /// <summary>
        /// Camera streams info and channel statistics (behind their licence check): what the channel's camera sent on
        /// each stream since the statistics were first asked for, for the enabled channels; a channel's statistics only
        /// for a channel of this server.
        /// </summary>
        [Fact]
        public void StreamsStatisticsTellWhatTheChannelsReceived()
        {
            var gate = new SecChannel { Id = Guid.NewGuid(), Name = "Gate" };
            var off = new SecChannel { Id = Guid.NewGuid(), Name = "Off", IsDisabled = true };
            var channel = new RealTimeCameraChannel(gate) { CameraService = new JpegCamera() };
            var server = Guid.NewGuid();
            var bindings = new ChannelBindings { ServerId = server };
            var reader = Answers.Of<IChannelsConfigReader>(m => m == "get_SecChannels" ? (object)new[] { gate, off } : new global::ServerCore.ChannelFullConfig { ChDef = gate, Bindings = bindings });
            sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetServerId" ? (object)server : channel));
            try
            {
                channel.GetStreamsStatistics();
                channel.AttachFrameQueue(ChannelStreamTypes.MainVideo, Guid.NewGuid(), new sc.DependentFrameQueue(10, 0));
                Thread.Sleep(500);
                var sent = new List<object>();
                Assert.Null(((Gardalor.ClientServer.ITypedRequestProcessor)new rp.CameraStreamsInfoRequestProcessor(reader)).Execute(new sc.CameraStreamsInfoRequest(), sent.Add));
                var info = Assert.Single(Assert.IsType<sc.CameraStreamsInfoRequestResponse>(Assert.Single(sent)).StreamsInfos);
                Assert.Equal(gate.Id, info.ChannelId);
                Assert.True(info.ChannelStatistics.TryGetStreamStatistics(ChannelStreamTypes.MainVideo, out var video));
                Assert.True(video.FramesCount >= 3);
                Assert.True(video.TryGetAvgFrameBitrate5Sec(out var bytesPerSecond) && bytesPerSecond >= 3 * JpegCamera.Jpeg.Length / 5.0);
                Assert.False(info.ChannelStatistics.TryGetStreamStatistics(ChannelStreamTypes.MainSound, out _));

                var auth = Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? new User() : (object)true);
                Func<Exception> statistics = () => ((Gardalor.ClientServer.ITypedRequestProcessor)new rp.ChannelStatisticsRequestProcessor(new sc.RequestContext2(auth, null), reader,
                    Answers.Of<IRtChannelsProvider>(m => channel))).Execute(new sc.ChannelStatisticsRequest { ChannelId = gate.Id, AuthInfo = new AuthInfo { UserName = "op" } }, sent.Add);
                sent.Clear();
                Assert.Null(statistics());
                Assert.True(Assert.IsType<Gardalor.RealTimeFrameProviding.Statistics.ChannelStatistics>(Assert.Single(sent)).TryGetStreamStatistics(ChannelStreamTypes.MainVideo, out _));
                bindings.ServerId = Guid.NewGuid();
                Assert.Contains("Does not belong to the server", statistics().Message);
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                channel.Dispose();
            }
        }
    }

    [Collection("Licensing")]
    public class LiveVideoServerTests
    {
        /// <summary>
        /// The running server (-instance 63) without a key: mjpeg and hls (their registrations need a licence by default),
        /// camera streams info and channel statistics are refused "License error" (their answers are tested in process
        /// behind the check, LiveVideoTests); wrong credentials are refused first.
        /// </summary>
        [Fact]
        public void TheRunningServerRefusesLiveVideoWithoutALicence()
        {
            const string groups = "<UserGroups><UserGroup><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name></UserGroup></UserGroups>";
            const string users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name></Group><PassHash>pw</PassHash></User></Users>";
            var channel = Guid.NewGuid();
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users).Replace("<UserGroups />", groups), 63))
            {
                foreach (var path in new[] { "/hls/index.m3u8?channelid=", "/mjpeg?login=op&password=pw&channelid=" })
                {
                    var answer = server.Http(path + channel);
                    Assert.StartsWith("HTTP/1.1 403", answer);
                    Assert.EndsWith("\r\n\r\nLicense error", answer);
                }
                Assert.EndsWith("\r\n\r\nIncorrect login or password", server.Http("/mjpeg?login=op&password=x&channelid=" + channel));

                var op = new AuthInfo { UserName = "op", Password = "pw" };
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.CameraStreamsInfoRequest { AuthInfo = op }))).Message);
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.ChannelStatisticsRequest { AuthInfo = op, ChannelId = channel }))).Message);
            }
        }
    }
}
