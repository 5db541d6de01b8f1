extern alias rp055;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using ArchiveStorage;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Frames;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Newtonsoft.Json.Linq;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;
using gcs = rp055::Gardalor.ClientServer;
using EpisodeStatus = rp055::Gardalor.ArchiveEpisodes.ArchiveEpisodeDownloadStatus;
using ArchiveTypes = Gardalor.NewArchive.ArchiveTypes;
using MediaTypes = Gardalor.NewArchive.MediaTypes;

namespace Tests.ArchiveRequests
{
    /// <summary>
    /// Behind the licence check the keyless running server answers with: fragments of a
    /// channel recorded by 014's engine, and the archive-service proxies (episodes, drives, storage status, ping, graphql).
    /// </summary>
    [Collection("Licensing")]
    public class ArchiveRequestTests
    {
        private class Config : ICommonConfigReader
        {
            public readonly CommonConfig Common = new CommonConfig("");
            public CommonConfig GetCommonConfig() => Common;
        }

        private class Sizes : IItemSizeProvider
        {
            public double GetSize(Guid itemId) => 1;
        }

        private class HostCore : ArchiveCommon.IArchiveHostCore
        {
            public readonly ServerSettings Settings = new ServerSettings();
            public void SubscribeEvents(Guid subscriberId, SystemEventsSubscriber subscriber) { }
            public void UnsubscribeEvents(Guid subscriberId) { }
            public void PublishEvent(CoreEvent coreEvent) { }
            public ServerSettings GetServerSettings() => Settings;
            public bool IsSimulationMode => false;
            public bool IsParticipationMode => false;
            public ArchiveCommon.ArchiveInfo2 GetArchiveInfo() => new ArchiveCommon.ArchiveInfo2(null);
        }

        private static ArchiveManager StartArchive(ArchiveDriveSettings drive, Guid channel)
        {
            var config = new ArchiveConfig();
            var archive = new ArchiveManager(config, false, new ArchiveCommon.ArchiveSettings(), new ArchiveCommon.FrameDecodingService(), new Config());   // no event database
            archive.AddArchive(ArchiveManager.LocalArchiveId, true);
            ArchiveDriveProcessor.LoadArchiveFromDrives(archive, new Sizes(), new List<ArchiveDriveSettings> { drive }, new List<ArchiveDriveSettings>(),
                new List<Guid>(), new List<string>(), config, ArchiveManager.LocalArchiveId);
            var core = new HostCore();
            core.Settings.archiveDrivesList.Add(drive);
            ArchiveCommon.ArchiveTimeSourceProvider.SetCore(core);
            var camera = new SecChannel { Id = channel, Name = "Camera 1", ArchiveEnabled = true, ArchiveMinDeepnessInDays = 1, ArchiveMaxDeepnessInDays = 30 };
            Assert.True(archive.AddChannel(ArchiveManager.LocalArchiveId, channel, camera.Name, ArchiveChannelType.Camera,
                ThinningPlan.Create(camera, new ArchiveCommon.ArchiveOptions())));
            archive.StartWorker();
            for (var waited = 0; archive.LoadState() != ArchiveSystemState.Working && waited < 20000; waited += 100)
                Thread.Sleep(100);
            return archive;
        }

        private static List<object> Run(ITypedRequestProcessor processor, object request)
        {
            var sent = new List<object>();
            var refused = processor.Execute(request, sent.Add);
            if (refused != null)
                sent.Add(refused);
            return sent;
        }

        /// <summary>
        /// The server's channel recording (045 ServerApplication.Channels) by 014 on a drive under root: 20 H.264 frames from t0,
        /// 200 ms apart, a key frame every 5 (frame i carries pictures[i % count] when given); returns the archive opened again
        /// from the drive.
        /// </summary>
        private static ArchiveManager Record(string root, Guid channel, DateTime t0, List<byte[]> pictures = null)
        {
            ArchiveCommon.ArchivePaths.DataFolder = Path.Combine(root, "data");
            var drive = new ArchiveDriveSettings { DriveName = Path.Combine(root, "d") + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 };
            Directory.CreateDirectory(drive.DriveName);
            ArchiveDriveProcessor.ProcessArchiveDrives(new ArchiveCommon.ArchiveSettings(), new List<ArchiveDriveSettings>(), new List<ArchiveDriveSettings> { drive },
                new List<Guid>(), new List<string>(), new ArchiveConfig(), ArchiveManager.LocalArchiveId);
            var archive = StartArchive(drive, channel);
            var task = archive.CreateArchiveTask(ArchiveTypes.Video, channel);
            var sequence = Guid.NewGuid();
            for (var i = 0; i < 20; i++)
            {
                RawFrame frame = i % 5 == 0 ? (RawFrame)new RawH264IFrame() : new RawH264PFrame();
                frame.TimeStamp = t0.AddMilliseconds(200 * i);
                if (pictures != null)
                    frame.UndecodedRefData = new ArchiveKeys.ChunkBytes(pictures[i % pictures.Count]);
                var wrapper = RawFrameWrapper.CreateFromRawFrame(frame);
                wrapper.Id = new FrameId { SeqId = sequence, NumInSeq = i };
                if (i % 5 != 0)
                {
                    wrapper.PrevFrameId = new FrameId { SeqId = sequence, NumInSeq = i - 1 };
                    wrapper.DependenciesCount = i % 5;
                }
                Assert.True(task.TryArchiveFrame(wrapper));
            }
            Assert.True(archive.StopWorker(20000));
            return StartArchive(drive, channel);
        }

        [Fact]
        public void FragmentsOfARecordedChannelAreAnsweredFromTheArchive()
        {
            var root = Path.Combine(Path.GetTempPath(), "h055-fragments-" + Guid.NewGuid().ToString("N"));
            var oldFolder = ArchiveCommon.ArchivePaths.DataFolder;
            var channel = Guid.NewGuid();
            var t0 = DateTime.UtcNow.AddSeconds(-30);
            ArchiveManager reloaded = null;
            try
            {
                reloaded = Record(root, channel, t0);
                sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetArchiveService" ? reloaded : null));
                var user = new User { Name = "op" };
                var validator = new sc.RequestContext2(Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? user : (object)false), null);
                var op = new AuthInfo { UserName = "op", Password = "pw" };

                // The fragments of the day up to a moment (053 RemoteArchiveFetcher, 001 ArchiveFragmentsHandler): the recording from t0 to its last frame.
                var rude = Run(new rp.GetFragmentsRequestProcessor(validator), new sc.GetFragmentsRudeRequest
                    { AuthInfo = op, ChannelId = channel, ArchiveType = ArchiveTypes.Video, MediaType = MediaTypes.Video, QueryTimeUtc = t0.AddSeconds(20) });
                var found = Assert.Single(Assert.IsType<VideoFragment[]>(Assert.Single(rude)));
                Assert.Equal(t0, found.begLink.Timestmp);
                Assert.Equal(t0.AddSeconds(3.8), found.endLink.Timestmp);

                // The fragments of an interval (053 ArchiveFragmentFetcher): the same recording, found between two times.
                var interval = Run(new rp.GetFragmentsIntervalRequestProcessor(validator), new sc.GetFragmentsIntervalRequest
                    { AuthInfo = op, ChannelId = channel, ArchiveType = ArchiveTypes.Video, FromTime = t0.AddMinutes(-1), ToTime = t0.AddMinutes(1), MaxObjectsNum = 100 });
                found = Assert.Single(Assert.IsType<VideoFragment[]>(Assert.Single(interval)));
                Assert.Equal(new[] { t0, t0.AddSeconds(3.8) }, new[] { found.begLink.Timestmp, found.endLink.Timestmp });

                // The intervals of the channels (053 ArchiveIntervalLoader): the recording's.
                var days = Run(new rp.ArchiveDateTimeIntervalsProcessor(), new gcs.ArchiveDateTimeIntervalsRequest
                    { AuthInfo = op, ChannelIds = { channel }, ArchiveType = ArchiveTypes.Video, FromTime = t0.AddHours(-1), ToTime = t0.AddHours(1) });
                var day = Assert.Single(Assert.IsType<List<ArchiveDateTimeInterval>>(Assert.Single(days)));
                Assert.Equal(new[] { t0, t0.AddSeconds(3.8) }, new[] { day.StartArchiveDateTime, day.EndArchiveDateTime });

                // The Dortevik API's archive ranges of the camera (behind its licence flag and server setting): Unix seconds.
                var serverId = Guid.NewGuid();
                var common = new CommonConfig("");
                common.Servers.Add(new SecServer { Id = serverId });
                common.ChannelsBindings[channel] = new ChannelBindings { ServerId = serverId };
                var single = Answers.Of<ISingleServerConfigReader>(m => new SingleServerConfig { Config = common });
                typeof(rp.DortevikRequestProcessorBase).GetField("ServersConfiguration", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new ServersConfig(common));
                Func<bool, sc.RequestProcessorBase> ranges = licensed => new rp.ArchiveRangesRequestProcessor(
                    Answers.Of<rp.IServerSettingsCache>(m => new ServerSettings { IsDortevikIntegrationEnabled = true }),
                    Answers.Of<ILicenseParametersReader>(m => new LicParams { DortevikIntegration = licensed }), single, Answers.Of<IServersConfigReader>(m => new ServersConfig(common)));
                var json = JObject.Parse(Http(ranges(true), "getarchiveranges?cameraid=" + channel));
                Assert.Equal(channel, (Guid)json["cameraid"]);
                var range = (JObject)Assert.Single(json["ranges"]);
                Assert.Equal(new DateTimeOffset(t0).ToUnixTimeSeconds(), (long)range["from"]);
                Assert.Equal(new DateTimeOffset(t0.AddSeconds(3.8)).ToUnixTimeSeconds(), (long)range["to"]);
                Assert.Contains("Dortevik integration is not enabled", Http(ranges(false), "getarchiveranges?cameraid=" + channel, expectedStatus: 400));

                // Wrong credentials: refused before the archive is read.
                var wrong = new sc.RequestContext2(Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? null : (object)false), null);
                Assert.IsType<sc.IncorrectLoginOrPasswordException>(Assert.Single(Run(new rp.GetFragmentsIntervalRequestProcessor(wrong), new sc.GetFragmentsIntervalRequest
                    { AuthInfo = op, ChannelId = channel, ArchiveType = ArchiveTypes.Video, FromTime = t0, ToTime = t0.AddMinutes(1), MaxObjectsNum = 100 })));

                // The range header of an RTSP archive DESCRIBE: 400 fragments, 10 s apart, merged down to 100 ranges that reach the last one's end.
                var many = Enumerable.Range(0, 400).Select(i => new VideoFragment(Guid.NewGuid(), new FrameLink(channel, t0.AddSeconds(10 * i), null), new FrameLink(channel, t0.AddSeconds(10 * i + 5), null))).ToList();
                var ranges100 = new rp.ClockRangeHeader(channel, Answers.Of<rp.IVideoArchive>(m => many)).GetName().Split(';');
                Assert.Equal(100, ranges100.Length);
                Assert.EndsWith(string.Format("-{0:yyyyMMddTHHmmssZ}", t0.AddSeconds(3995)), ranges100.Last());
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                reloaded?.StopWorker(20000);
                ArchiveCommon.ArchiveTimeSourceProvider.SetCore(null);
                ArchiveCommon.ArchivePaths.DataFolder = oldFolder;
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }

        private class ConfigController : ICommonConfigController
        {
            public CommonConfig GetCommonConfig() => new CommonConfig("");
            public event Action ConfigOnServerChanged;
            public void OnConfigChangedCritical() { }
        }

        [Fact]
        public void ArchiveFramesOfARecordedChannelStreamFromTheRequestedMoment()
        {
            var root = Path.Combine(Path.GetTempPath(), "h055-frames-" + Guid.NewGuid().ToString("N"));
            var oldFolder = ArchiveCommon.ArchivePaths.DataFolder;
            var channel = Guid.NewGuid();
            var t0 = DateTime.UtcNow.AddSeconds(-30);
            ArchiveManager reloaded = null;
            try
            {
                var pictures = Pictures();
                reloaded = Record(root, channel, t0, pictures);
                sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetArchiveService" ? reloaded : null));
                var user = new User { Name = "op", Group = new UserGroup() };
                Func<IAuthorizator, sc.ArchiveFramesRequest, List<object>> play = (authorizator, request) =>
                    Run(new rp.ArchiveFramesRequestProcessor(new sc.RequestContext2(authorizator, null), new ConfigController(), authorizator), request);
                // 053 RemoteArchiveReceiver's request: forward from the key frame at t0 + 1 s, at most 8 video frames buffered.
                var frames = new sc.ArchiveFramesRequest { AuthInfo = new AuthInfo { UserName = "op", Password = "pw" }, ChannelId = channel, MaxBufferedVideoFrames = 8,
                    ArchiveType = ArchiveTypes.Main, ReceiverParams = new ArchiveFramesReceiverParams(Guid.NewGuid(), channel, new FrameLink(channel, t0.AddSeconds(1), null),
                        null, Guid.NewGuid(), true, 1.0, false, false, false, false, Gardalor.NewArchive.SearchTypes.Nearest, false) };
                var sent = play(Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? user : (object)false), frames);

                // Each frame as recorded, followed by its link (the client pairs them), then the end of the video stream.
                var recorded = Enumerable.Range(5, 15).Select(i => t0.AddMilliseconds(200 * i)).ToList();
                Assert.Equal(recorded, sent.OfType<RawFrameWrapper>().Select(f => f.TimeStamp));
                Assert.All(sent.OfType<RawFrameWrapper>(), f => Assert.IsType<FrameLink>(sent[sent.IndexOf(f) + 1]));
                Assert.Equal(recorded, sent.OfType<FrameLink>().Select(l => l.Timestmp));
                // Read over the request port's framing: each frame's picture bytes follow its link.
                var wire = new MemoryStream();
                sent.ForEach(o => Gardalor.Network.RequestFraming.WriteObject(wire, o));
                wire.Position = 0;
                var read = new List<object>();
                while (read.Count < sent.Count && Gardalor.Network.RequestFraming.TryReadObject(wire, out var o))
                    read.Add(o);
                Assert.Equal(Enumerable.Range(5, 15).Select(i => pictures[i % pictures.Count]), read.OfType<byte[]>());
                Assert.All(read.OfType<byte[]>(), b => Assert.IsType<FrameLink>(read[read.IndexOf(b) - 1]));
                var end = Assert.IsType<ServerTransferDataSplitter>(sent.Last());
                Assert.True(end.IsVideoData == true && end.IsEndOfData == true);

                // Wrong credentials: refused before the archive is read.
                Assert.IsType<sc.IncorrectLoginOrPasswordException>(Assert.Single(play(Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? null : (object)false), frames)));
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                reloaded?.StopWorker(20000);
                ArchiveCommon.ArchiveTimeSourceProvider.SetCore(null);
                ArchiveCommon.ArchivePaths.DataFolder = oldFolder;
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }

        /// <summary>The camera kit's H.264 test video (10 pictures, a key picture every 5) as Annex B pictures, each with its parameter sets.</summary>
        private static List<byte[]> Pictures()
        {
            var pictures = new List<byte[]>();
            var picture = new List<byte>();
            foreach (var unit in IpCamera.StandInCamera.SplitAnnexB(Tests.CameraKit.CameraKitHost.H264()))
            {
                picture.AddRange(new byte[] { 0, 0, 0, 1 }.Concat(unit));
                if ((unit[0] & 0x1f) == 1 || (unit[0] & 0x1f) == 5)
                {
                    pictures.Add(picture.ToArray());
                    picture.Clear();
                }
            }
            return pictures;
        }

        private static string Probe(byte[] mp4)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mp4");
            File.WriteAllBytes(file, mp4);
            try
            {
                using (var probe = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ffprobe",
                           "-v error -count_packets -show_entries stream=codec_name,nb_read_packets -of csv=p=0 " + file) { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    var output = probe.StandardOutput.ReadToEnd().Trim();
                    Assert.True(probe.WaitForExit(30000));
                    return output;
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ExportWritesTheRecordedIntervalAsAnMp4File()
        {
            var root = Path.Combine(Path.GetTempPath(), "h055-export-" + Guid.NewGuid().ToString("N"));
            var oldFolder = ArchiveCommon.ArchivePaths.DataFolder;
            var channel = Guid.NewGuid();
            var t0 = new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc).AddMinutes(-5);
            ArchiveManager reloaded = null;
            try
            {
                reloaded = Record(root, channel, t0, Pictures());
                sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetArchiveService" ? reloaded : null));
                var serverId = Guid.NewGuid();
                var common = new CommonConfig("");
                common.Servers.Add(new SecServer { Id = serverId });
                common.ChannelsBindings[channel] = new ChannelBindings { ServerId = serverId };
                var servers = Answers.Of<IServersConfigReader>(m => new ServersConfig(common));
                var camera = new SecChannel { Id = channel, Name = "Camera 1" };
                var channels = Answers.Of<IChannelsConfigReader>(m => m == "FindChannelConfig" ? new global::ServerCore.ChannelFullConfig { ChDef = camera } : null);
                var user = new User { Name = "op", Group = new UserGroup() };
                var authorizator = Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? user : (object)false);
                Func<string, int, byte[]> export = (query, status) => HttpBody(new rp.ExportArchiveProcessor(new sc.RequestContext2(authorizator, servers), authorizator,
                    channels, new sc.FrameDecodingService(), new sc.ArchiveFramesReceiverFabric(), null, new sc.RequestContext(), new sc.ExportSettings(servers)),
                    "exportarchive?channelid=" + channel + query, null, status, user, user.GetAuthInfo());
                Func<double, string> at = seconds => t0.AddSeconds(seconds).ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

                // From the key picture at 1 s to 3 s: the file holds every picture of the interval (11), stream copied.
                Assert.Equal("h264,11", Probe(export("&fromtime=" + at(1) + "&totime=" + at(3), 200)));

                // The Dortevik API's download of the same interval (behind its licence flag and server setting).
                typeof(rp.DortevikRequestProcessorBase).GetField("ServersConfiguration", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new ServersConfig(common));
                var download = new rp.DownloadArchiveFileProcessor(channels, new sc.ExportSettings(servers), new sc.FrameDecodingService(), null, new sc.RequestContext(),
                    Answers.Of<rp.IServerSettingsCache>(m => new ServerSettings { IsDortevikIntegrationEnabled = true }),
                    Answers.Of<ILicenseParametersReader>(m => new LicParams { DortevikIntegration = true }),
                    Answers.Of<ISingleServerConfigReader>(m => new SingleServerConfig { Config = common }), servers, new sc.ArchiveFramesReceiverFabric());
                Assert.Equal("h264,11", Probe(HttpBody(download, "downloadarchivefile?cameraid=" + channel + "&fromdatetime=" + at(1) + "&todatetime=" + at(3))));

                // An interval with no recording, one the wrong way round, one over an hour; a group barred from the channel.
                Assert.Equal("Archive not found", Encoding.UTF8.GetString(export("&fromtime=" + at(-120) + "&totime=" + at(-60), 404)));
                Assert.Contains("must be greater", Encoding.UTF8.GetString(export("&fromtime=" + at(3) + "&totime=" + at(1), 400)));
                Assert.Contains("should not exceed 3600", Encoding.UTF8.GetString(export("&fromtime=" + at(0) + "&totime=" + at(3601), 400)));
                common.ChannelsBindings[channel].ForbidRealTimeForGroup(user.Group);
                Assert.Equal("Access denied", Encoding.UTF8.GetString(export("&fromtime=" + at(1) + "&totime=" + at(3), 403)));
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                reloaded?.StopWorker(20000);
                ArchiveCommon.ArchiveTimeSourceProvider.SetCore(null);
                ArchiveCommon.ArchivePaths.DataFolder = oldFolder;
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void CheckLogicDriveTellsWhetherAFolderCanTakeAnArchive()
        {
            var root = Path.Combine(Path.GetTempPath(), "h055-drive-" + Guid.NewGuid().ToString("N"));
            var settings = new ServerSettings();
            settings.archiveDrivesList.Add(new ArchiveDriveSettings { DriveName = root + "/used/", Path = "Archive" });
            sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetLastConfigCopy" ? settings : null));
            Func<gcs.CheckLogicDriveRequest.CheckLogicDriveRequestType, string, gcs.CheckLogicDriveRequest.CheckLogicDriveAnswer> check = (type, drive) =>
                Assert.IsType<gcs.CheckLogicDriveRequest.CheckLogicDriveAnswer>(Assert.Single(Run(new rp.CheckLogicDriveRequestProcessor(new sc.RequestContext(),
                    Answers.Of<IAuthorizator>(m => m == "CanConfigure")), new gcs.CheckLogicDriveRequest
                    { checkLogicDriveRequestType = type, drive = new ArchiveDriveSettings { DriveName = drive, Path = "Archive" } })));
            try
            {
                // A drive the server already has; a new folder: a new logic drive, its file written there; editing it keeps its id.
                Assert.Equal(gcs.CheckLogicDriveRequest.CheckLogicDriveAnswerResult.dublicateDrive,
                    check(gcs.CheckLogicDriveRequest.CheckLogicDriveRequestType.addArchiveLogikDrive, root + "/used/").Result);
                var added = check(gcs.CheckLogicDriveRequest.CheckLogicDriveRequestType.addArchiveLogikDrive, root + "/new/");
                Assert.Equal(gcs.CheckLogicDriveRequest.CheckLogicDriveAnswerResult.canCreate, added.Result);
                Assert.NotEqual(Guid.Empty, added.ArchiveLogicDriveId);
                Assert.True(File.Exists(Path.Combine(root, "new", "Archive", "ArchiveLogicDrive.xml")));
                var edited = check(gcs.CheckLogicDriveRequest.CheckLogicDriveRequestType.editArchiveLogikDrive, root + "/new/");
                Assert.Equal(new object[] { gcs.CheckLogicDriveRequest.CheckLogicDriveAnswerResult.canCreate, added.ArchiveLogicDriveId },
                    new object[] { edited.Result, edited.ArchiveLogicDriveId });
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }

        /// <summary>The archive service (its REST API under /api/v1): answers each request with what it received.</summary>
        private sealed class ArchiveService : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public ArchiveService()
            {
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                            using (var client = listener.AcceptTcpClient())
                            {
                                client.ReceiveTimeout = 5000;
                                var stream = client.GetStream();
                                var head = new StringBuilder();
                                while (!head.ToString().EndsWith("\r\n\r\n"))
                                    head.Append((char)stream.ReadByte());
                                var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                                var length = lines.Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Select(l => int.Parse(l.Substring(15).Trim())).FirstOrDefault();
                                var body = new byte[length];
                                for (var read = 0; read < length; read += stream.Read(body, read, length - read)) { }
                                var auth = lines.FirstOrDefault(l => l.StartsWith("Authorization:"));
                                var answer = Encoding.UTF8.GetBytes("{\"request\":\"" + lines[0] + "\",\"auth\":\"" + auth + "\",\"body\":" + (length > 0 ? Encoding.UTF8.GetString(body) : "null") + "}");
                                var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                                stream.Write(reply, 0, reply.Length);
                                stream.Write(answer, 0, answer.Length);
                            }
                    }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true }.Start();
            }
            public string Url => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            public void Dispose() => listener.Stop();
        }

        /// <summary>Runs the processor the server creates for the request's name (its registration's RequestProcessorType).</summary>
        private static string Proxy(ICommonConfigReader config, string path, string post = null)
        {
            var name = path.Split('?', '/')[0];
            var registered = typeof(rp.ProxyRequestProcessorBase).Assembly.GetTypes()
                .Select(t => t.GetCustomAttribute<RawRequestProcessorRegInfoAttribute>()).Single(a => a != null && a.RequestName == name);
            return Http((sc.RequestProcessorBase)Activator.CreateInstance(registered.RequestProcessorType, config), path, post);
        }

        private static string Http(sc.RequestProcessorBase processor, string path, string post = null, int expectedStatus = 200) =>
            Encoding.UTF8.GetString(HttpBody(processor, path, post, expectedStatus));

        private static byte[] HttpBody(sc.RequestProcessorBase processor, string path, string post = null, int expectedStatus = 200, User user = null, AuthInfo auth = null)
        {
            var body = new MemoryStream();
            var headers = new NameValueCollection();
            if (post != null)
                headers["Content-Type"] = "application/json";
            var request = new sc.ServerRequestInfo(post == null ? "GET" : "POST", new Uri("http://127.0.0.1:8080/" + path), headers,
                new MemoryStream(Encoding.UTF8.GetBytes(post ?? string.Empty)), new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000));
            var response = new sc.ResponseWrapper(body);
            processor.Attach(request, response, new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), user, auth);
            processor.Run();
            Assert.Equal(expectedStatus, response.StatusCode);
            var bytes = body.ToArray();
            var end = Encoding.ASCII.GetString(bytes).IndexOf("\r\n\r\n");
            return bytes.Skip(end < 0 ? 0 : end + 4).ToArray();
        }

        [Fact]
        public void EpisodeAndDriveRequestsGoToTheArchiveServiceWithItsCredentials()
        {
            using (var service = new ArchiveService())
            {
                var config = new Config();
                config.Common.ArchiveServiceSettings.ArchiveServiceUrl = service.Url;
                config.Common.ArchiveServiceSettings.Credential.Login = "svc";
                config.Common.ArchiveServiceSettings.Credential.Password = "key";
                var auth = "Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("svc:key"));

                // 053 ArchiveEpisodeLoader's requests, as the server's request port hands them on.
                var search = Proxy(config, "episodes/search", "{\"channelIds\":[]}");
                Assert.Contains("\"request\":\"POST /api/v1/episodes/search HTTP/1.1\"", search);
                Assert.Contains(auth, search);
                Assert.Contains("\"body\":{\"channelIds\":[]}", search);
                Assert.Contains("GET /api/v1/episodes/42 ", Proxy(config, "episodes/42"));
                Assert.Contains("GET /api/v1/storage-status ", Proxy(config, "episodes-storage-status"));
                Assert.Contains("POST /api/v1/graphql ", Proxy(config, "archive-service-graphql", "{\"query\":\"{episodes{id}}\"}"));
                Assert.Contains("GET /api/v1/episode-fragments?episodeId=7 ", Proxy(config, "episode-fragments?episodeId=7"));
                Assert.Contains("GET /api/v1/drives ", Proxy(config, "drives"));
                Assert.Contains("GET /api/v1/ping-with-auth ", Proxy(config, "archive-service-ping"));

                // No archive service there: the request fails.
                config.Common.ArchiveServiceSettings.ArchiveServiceUrl = "http://127.0.0.1:1";
                var failed = Assert.ThrowsAny<Exception>(() => Proxy(config, "drives"));
                Assert.Contains("Internal error during proxy request", failed.Message);
            }
        }

        /// <summary>The episode agent's download as the episode source gives it: payloads, the last one with the end of the fragment.</summary>
        private class EpisodeDownload : rp.IEpisodeDownload
        {
            private readonly Queue<object> payloads;
            private object current;
            public EpisodeDownload(params object[] payloads) => this.payloads = new Queue<object>(payloads);
            public object Payload() => current;
            public EpisodeStatus Status() => payloads.Count == 0 ? EpisodeStatus.EndOfFragment : EpisodeStatus.InProcess;
            public System.Threading.Tasks.Task<EpisodeStatus> WaitForStatusAsync()
            {
                current = payloads.Dequeue();
                return System.Threading.Tasks.Task.FromResult(Status());
            }
        }

        /// <summary>
        /// Episode frames (053 ArchiveFramesReceiver's EpisodeFramesRequest): the running server (-instance 192) refuses them
        /// "License error"; behind the check the processor streams the episode download's payloads to its end, and refuses a
        /// group without archive-episode rights. A frame sent to the analytics server keeps its bytes and camera (FrameWrapperSerializer).
        /// </summary>
        [Fact]
        public void EpisodeFramesStreamTheEpisodeDownloadBehindTheLicence()
        {
            var op = new AuthInfo { UserName = "op", Password = "pw" };
            var request = new sc.EpisodeFramesRequest { AuthInfo = op, EpisodeId = 7, MaxBufferedVideoFrames = 8, ReceiverParams = new ArchiveFramesReceiverParams(Guid.NewGuid(),
                Guid.NewGuid(), new FrameLink(Guid.NewGuid(), DateTime.UtcNow, null), null, Guid.NewGuid(), true, 1.0, false, false, false, false, Gardalor.NewArchive.SearchTypes.Nearest, false) };
            using (var server = new Tests.NetworkServer.RunningServer(c => c.Replace("<Users />", "<Users><User><Name>op</Name><PassHash>pw</PassHash></User></Users>"), 192))
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(request))).Message);

            long asked = 0;
            var source = Answers.OfCalls<rp.IArchiveFramesSource>(call =>
                System.Threading.Tasks.Task.FromResult<rp.IEpisodeDownload>(new EpisodeDownload("a", "b", "c" + (asked = (long)call.Args[2]))));
            var group = new UserGroup { CanAccessArchiveEpisodes = true };
            var user = new User { Name = "op", Group = group };
            var authorizator = Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? user : (object)false);
            Assert.Equal(new object[] { "a", "b", "c7" }, Run(new rp.EpisodeFramesRequestProcessor(authorizator, source, new ConfigController()), request));
            Assert.Equal(7, asked);
            // A download that fails to start ends the stream.
            var failing = Answers.OfCalls<rp.IArchiveFramesSource>(call => throw new InvalidOperationException("no archive service"));
            Assert.True(System.Threading.Tasks.Task.Run(() => Run(new rp.EpisodeFramesRequestProcessor(authorizator, failing, new ConfigController()), request)).Wait(10000));
            group.CanAccessArchiveEpisodes = false;
            Assert.IsType<GardalorException>(Assert.Single(Run(new rp.EpisodeFramesRequestProcessor(authorizator, source, new ConfigController()), request)));

            var frame = RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame { TimeStamp = DateTime.UtcNow, UndecodedRefData = new ArchiveKeys.ChunkBytes(new byte[] { 0, 0, 0, 1, 0x65, 9 }) });
            var camera = Guid.NewGuid();
            var back = rp.FrameWrapperSerializer.Deserialize(rp.FrameWrapperSerializer.Serialize(frame, camera));
            Assert.Equal(camera, back.Item1);
            Assert.Equal(new byte[] { 0, 0, 0, 1, 0x65, 9 }, back.Item2.UndecodedRefData.GetPixels());
            Assert.Equal(frame.TimeStamp, back.Item2.TimeStamp);
        }

        /// <summary>
        /// The built server (-instance 64) records a stand-in camera channel to the drive of its settings; its archive
        /// requests are registered and, the server having no key, answered "License error" (their answers are tested above).
        /// </summary>
        [Fact]
        public void TheRunningServerRecordsTheChannelAndRefusesItsArchiveRequestsBehindTheLicence()
        {
            using (var camera = new IpCamera.StandInCamera(Tests.CameraKit.CameraKitHost.H264("320x240"), Tests.CameraKit.CameraKitHost.Mjpeg(), "admin", "secret"))
            {
                var channel = Tests.CameraKit.CameraKitHost.RtspChannel(camera);
                string drive = null;
                Action<string> prepare = app =>
                {
                    Tests.NetworkServer.RunningServer.WithPlugins(new string[0], channel)(app);
                    var settings = ServerSettings.GetDefaultServerSettings(2);
                    settings.IsPortOpeningEnable = false;
                    settings.archiveDrivesList.Add(new ArchiveDriveSettings { DriveName = (drive = app) + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 });
                    using (var stream = File.Create(Path.Combine(app, "Config", "ServerSettings.xml")))
                        new System.Xml.Serialization.XmlSerializer(typeof(ServerSettings)).Serialize(stream, settings);
                };
                using (var server = new Tests.NetworkServer.RunningServer(c => c.Replace("<Users />", "<Users><User><Name>op</Name><PassHash>pw</PassHash></User></Users>"), 74, prepare))
                {
                    Assert.True(server.WaitForLog(channel.Id + "): first frame archived.", 90), server.Log);
                    Assert.True(File.Exists(Path.Combine(drive, "Archive", "ArchiveLogicDrive.xml")), server.Log);   // the drive of the settings
                    var op = new AuthInfo { UserName = "op", Password = "pw" };
                    Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.GetFragmentsRudeRequest
                        { AuthInfo = op, ChannelId = channel.Id, ArchiveType = ArchiveTypes.Video, MediaType = MediaTypes.Video, QueryTimeUtc = DateTime.UtcNow }))).Message);
                    Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.GetFragmentsIntervalRequest
                        { AuthInfo = op, ChannelId = channel.Id, ArchiveType = ArchiveTypes.Video, FromTime = DateTime.UtcNow.AddHours(-1), ToTime = DateTime.UtcNow, MaxObjectsNum = 10 }))).Message);
                    Assert.Equal("Incorrect login or password", ((Exception)Assert.Single(server.Ask(new sc.GetFragmentsIntervalRequest
                        { AuthInfo = new AuthInfo { UserName = "op", Password = "x" }, ChannelId = channel.Id }))).Message);
                    Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.ArchiveFramesRequest { AuthInfo = op, ChannelId = channel.Id, MaxBufferedVideoFrames = 8,
                        ReceiverParams = new ArchiveFramesReceiverParams(Guid.NewGuid(), channel.Id, new FrameLink(channel.Id, DateTime.UtcNow.AddMinutes(-1), null), null, Guid.NewGuid(),
                            true, 1.0, false, false, false, false, Gardalor.NewArchive.SearchTypes.Nearest, false) }))).Message);
                    // CheckLogicDrive needs no licence: its processor answers, and op may not configure the server.
                    Assert.IsType<sc.ServerRequestErrorException>(Assert.Single(server.Ask(new gcs.CheckLogicDriveRequest { AuthInfo = op,
                        checkLogicDriveRequestType = gcs.CheckLogicDriveRequest.CheckLogicDriveRequestType.addArchiveLogikDrive, drive = new ArchiveDriveSettings { DriveName = drive + "/", Path = "Archive" } })));
                    var interval = "&fromtime=" + DateTime.UtcNow.AddMinutes(-1).ToString("o") + "&totime=" + DateTime.UtcNow.ToString("o");
                    foreach (var route in new[] { "/episodes/search", "/episode-fragments", "/episodes-storage-status", "/archive-service-graphql", "/archive-service-ping", "/drives",
                                 "/getarchiveranges?cameraid=" + channel.Id, "/exportarchive?login=op&password=pw&channelid=" + channel.Id + interval,
                                 "/downloadarchivefile?cameraid=" + channel.Id + interval.Replace("time=", "datetime=") })
                        Assert.Contains("License error", server.Http(route));
                }
            }
        }
    }
}
