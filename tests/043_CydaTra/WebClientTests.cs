using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using CydaTra;
using CydaTra.BrirarelManagerFiles;
using CydaTra.Stat;
using CydaTra.Utils;
using Xunit;

namespace Tests.CydaTraClient
{
    /// <summary>
    /// The web client library (043) against the video server's HTTP routes, each served by a
    /// loopback HttpListener in the format the client parses (configex XML, archive fragment list,
    /// PTZ capabilities and presets, the multipart /data stream).
    /// </summary>
    public class WebClientTests
    {
        private static readonly Guid ServerA = Guid.NewGuid(), ServerB = Guid.NewGuid();

        [Fact]
        public void LogsInAndLoadsTheConfig()
        {
            Guid cam = Guid.NewGuid(), off = Guid.NewGuid(), floor = Guid.NewGuid();
            using (var srv = new LoopbackServer())
            {
                srv.Routes["/configex"] = ctx => LoopbackServer.Answer(ctx, ConfigXml(new[] { Server(ServerA, srv) },
                    Channel(cam, "Gate", ServerA, true, "H264", "MJPEG") + Channel(off, "Old", ServerA, false, "MJPEG", "MJPEG", true),
                    "\r\n    <ChildSecurityObjects>\r\n      <SecObjectInfo Id=\"" + floor + "\" Name=\"Floor 1\">\r\n        <ChildSecurityObjects />\r\n        <ChildChannels>\r\n          <ChannelId>" + cam + "</ChannelId>\r\n        </ChildChannels>\r\n      </SecObjectInfo>\r\n    </ChildSecurityObjects>\r\n  "));
                ConfigLoadedEventArgs res;
                var mgr = LogIn(srv, out res);

                Assert.Equal(ConfigLoadedEventArgs.StatusResult.Ok, res.Result);
                var q = srv.Requests.First(r => r.StartsWith("/configex"));
                Assert.Contains("login=operator&password=secret", q);
                Assert.Contains("whoami=webclient", q);
                Assert.Contains("usertype=internal", q);
                var ch = Assert.Single(mgr.ServerConfig.AvailableChannels);
                Assert.Equal(cam, ch.Id);
                Assert.Equal("Gate camera", ch.Description);
                Assert.Equal(ServerA, ch.AttachedToServer);
                Assert.True(ch.IsPtzOn && ch.AllowedArchive);
                Assert.Equal(global::Gardalor.Config.VideoStreamFormats.H264, ch.MainStreamFormat);
                Assert.Equal(global::Gardalor.Config.RotationModes.By180Degree, ch.AltStreamRotationMode);
                Assert.Equal("127.0.0.1:" + srv.Port, mgr.ServerConfig.Servers[ServerA].ConnectionUrl);
                Assert.Equal(floor, mgr.ServerConfig.RootSecObject.ChildSecObjects.Single().Id);
                Assert.Equal(cam, mgr.ServerConfig.RootSecObject.ChildSecObjects.Single().ChildChannels.Single());
                Assert.Equal("Operators", mgr.ServerConfig.UserGroup.Name);
                Assert.False(mgr.ServerConfig.UserGroup.CanConfigure);
            }
        }

        [Fact]
        public void AConfigArrivingInPartsKeepsItsNonAsciiNames()
        {
            var cam = Guid.NewGuid();
            using (var srv = new LoopbackServer())
            {
                // the answer reaches the client in two reads, the first one ending inside the name's first letter
                srv.Routes["/configex"] = ctx =>
                {
                    var xml = ConfigXml(new[] { Server(ServerA, srv) }, Channel(cam, "Ворота", ServerA, false, "MJPEG", "MJPEG"), "");
                    var bytes = Encoding.UTF8.GetBytes(xml);
                    int split = Encoding.UTF8.GetByteCount(xml.Substring(0, xml.IndexOf("Ворота"))) + 1;
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, split);
                    ctx.Response.OutputStream.Flush();
                    Thread.Sleep(300);
                    ctx.Response.OutputStream.Write(bytes, split, bytes.Length - split);
                    ctx.Response.Close();
                };
                ConfigLoadedEventArgs res;
                var mgr = LogIn(srv, out res);
                Assert.Equal(ConfigLoadedEventArgs.StatusResult.Ok, res.Result);
                Assert.Equal("Ворота", mgr.ServerConfig.AvailableChannels.Single().Name);
            }
        }

        [Fact]
        public void ConfigAnswersWithoutAConfigurationGiveTheReason()
        {
            var answers = new Dictionary<string, ConfigLoadedEventArgs.StatusResult>
            {
                { "Incorrect login or password", ConfigLoadedEventArgs.StatusResult.IncorrectLogin },
                { "The limit of simultaneous connections is reached", ConfigLoadedEventArgs.StatusResult.SessionLimitExcess },
                { ConfigXml(new string[0], "", "", "false"), ConfigLoadedEventArgs.StatusResult.MobileDenied },
                { "<Configuration><Servers>", ConfigLoadedEventArgs.StatusResult.Fail },
            };
            foreach (var answer in answers)
            {
                using (var srv = new LoopbackServer())
                {
                    srv.Routes["/configex"] = ctx => LoopbackServer.Answer(ctx, answer.Key);
                    ConfigLoadedEventArgs res;
                    var mgr = LogIn(srv, out res);
                    Assert.Equal(answer.Value, res.Result);
                    Assert.Null(mgr.ServerConfig);
                }
            }
        }

        [Fact]
        public void GetsArchiveFragments()
        {
            var cam = Guid.NewGuid();
            var from = new DateTime(2026, 12, 1, 10, 0, 0);
            using (var srv = ServeConfig(Channel(cam, "Gate", ServerA, false, "MJPEG", "MJPEG")))
            {
                srv.Routes["/archivefragments"] = ctx => LoopbackServer.Answer(ctx,
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ArchiveFragmentsList xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Fragments>\r\n" +
                    "    <ArchiveFragment>\r\n      <Id>" + Guid.NewGuid() + "</Id>\r\n      <FromTime>2026-12-01T10:05:00</FromTime>\r\n      <ToTime>2026-12-01T10:20:00</ToTime>\r\n    </ArchiveFragment>\r\n" +
                    "    <ArchiveFragment>\r\n      <Id>" + Guid.NewGuid() + "</Id>\r\n      <FromTime>2026-12-01T11:00:00</FromTime>\r\n      <ToTime>2026-12-01T11:30:00</ToTime>\r\n    </ArchiveFragment>\r\n  </Fragments>\r\n</ArchiveFragmentsList>");
                ConfigLoadedEventArgs res;
                var mgr = LogIn(srv, out res);
                FragmentsList got = null;
                mgr.GetArchiveFragments(cam, (s, e) => got = e.Fragments, from, from.AddHours(2));

                Assert.True(Pump(() => got != null, 10000));
                Assert.Equal(new[] { new DateTime(2026, 12, 1, 10, 5, 0), new DateTime(2026, 12, 1, 11, 0, 0) }, got.Fragments.Select(f => f.FromTime));
                Assert.Equal(new DateTime(2026, 12, 1, 11, 30, 0), got.Fragments[1].ToTime);
                var q = srv.Requests.First(r => r.StartsWith("/archivefragments"));
                Assert.Contains("channelid=" + cam, q);
                Assert.Contains("fromtime=01.12.2026%2010:00:00.000", q.Replace(" ", "%20"));
            }
        }

        [Fact]
        public void SendsPtzRequests()
        {
            var cam = Guid.NewGuid();
            using (var srv = ServeConfig(Channel(cam, "Dome", ServerA, true, "MJPEG", "MJPEG")))
            {
                // no capabilities yet (here the request fails): zoom and move go as steps
                var blind = new CydaTra.PTZ.PtzRequester("http://127.0.0.1:" + srv.Port, "operator", "secret", Guid.Empty, "internal");
                blind.Zoom(2);
                blind.Move(-1, 1);
                Assert.True(WaitFor(() => srv.Requests.Any(r => r.Contains(Guid.Empty + "&command=zoom&zoomstep=2")) &&
                                          srv.Requests.Any(r => r.Contains(Guid.Empty + "&command=move&tiltstep=-1&panstep=1")), 5000));

                srv.Routes["/ptz"] = ctx =>
                {
                    var command = ctx.Request.QueryString["command"];
                    if (command == "getcapabilities")
                        LoopbackServer.Answer(ctx, "<?xml version=\"1.0\"?>\r\n<CameraCapabilities xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n" +
                            "  <PtzCapabilities>\r\n    <HomePositionSupports>true</HomePositionSupports>\r\n    <MoveToSupports>true</MoveToSupports>\r\n    <ContiniousZoomSupports>false</ContiniousZoomSupports>\r\n" +
                            "    <SupportedStepMoveDirections>Any</SupportedStepMoveDirections>\r\n    <SupportedContiniousMoveDirections>None</SupportedContiniousMoveDirections>\r\n  </PtzCapabilities>\r\n" +
                            "  <Resolution>\r\n    <Width>1920</Width>\r\n    <Height>1080</Height>\r\n  </Resolution>\r\n</CameraCapabilities>");
                    else if (command == "getpresets")
                        LoopbackServer.Answer(ctx, "<?xml version=\"1.0\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>Door</string>\r\n  <string>Yard</string>\r\n</ArrayOfString>");
                    else
                        LoopbackServer.Answer(ctx, "OK", "text/plain");
                };
                ConfigLoadedEventArgs res;
                var mgr = LogIn(srv, out res);
                var ptz = mgr.GetPtzRequester(cam);
                Assert.True(WaitFor(() => ptz.Presets != null, 10000));
                Assert.Equal(new[] { "Door", "Yard" }, ptz.Presets);
                Assert.True(ptz.PtzCapabilities.MoveToSupports);

                ptz.Move(1, -1);
                ptz.MoveTo(0.5, 0.25);
                ptz.Zoom(3);
                ptz.GoToPreset(1);
                ptz.StartChangeFocus(2);
                Assert.True(WaitFor(() => srv.Requests.Any(r => r.Contains("command=startchangefocus&speed=2")), 5000));
                ptz.Stop();

                Func<string, bool> sent = part => WaitFor(() => srv.Requests.Any(r => r.Contains("channelid=" + cam + "&command=" + part)), 5000);
                Assert.True(sent("move&tiltstep=1&panstep=-1"));
                Assert.True(sent("moveto&x=960&y=270&width=1920&height=1080"));
                Assert.True(sent("zoom&zoomstep=3"));
                Assert.True(sent("gotopreset&index=2"));
                Assert.True(sent("stop"));
            }
        }

        [Fact]
        public void KeepsTheSessionAliveAndLogsOut()
        {
            using (var srv = ServeConfig(""))
            {
                srv.Routes["/session_keep_alive"] = srv.Routes["/delete_session"] = ctx => LoopbackServer.Answer(ctx, "OK", "text/plain");
                ConfigLoadedEventArgs res;
                var mgr = LogIn(srv, out res);
                var session = HttpUtility(srv.Requests.First(r => r.StartsWith("/configex")), "sessionid");
                // The timer ticks every 2.5 minutes; the test shortens it.
                var helper = Field(mgr, "_sessionHelper");
                ((DispatcherTimer)Field(helper, "_keepAliveTimer")).Interval = TimeSpan.FromMilliseconds(100);

                mgr.StartKeepAliveSessionTimer();
                Assert.True(Pump(() => srv.Requests.Count(r => r.StartsWith("/session_keep_alive")) >= 2, 10000));
                mgr.SendDeleteUserSession();
                Assert.True(WaitFor(() => srv.Requests.Any(r => r.StartsWith("/delete_session")), 5000));
                var alive = srv.Requests.Count(r => r.StartsWith("/session_keep_alive"));
                Pump(() => false, 500);

                Assert.Equal(alive, srv.Requests.Count(r => r.StartsWith("/session_keep_alive")));
                Assert.All(srv.Requests.Where(r => r.StartsWith("/session_keep_alive") || r.StartsWith("/delete_session")),
                    r => Assert.Equal(session, HttpUtility(r, "sessionid")));
                Assert.Contains("login=operator&password=secret", srv.Requests.First(r => r.StartsWith("/delete_session")));
            }
        }

        [Fact]
        public void ReceivesLiveFramesOverData()
        {
            var cam = Guid.NewGuid();
            using (var srv = ServeConfig(Channel(cam, "Gate", ServerA, false, "MJPEG", "MJPEG")))
            {
                var data = new DataRoute(srv, 1);
                // the one-server manager, as the one-server factory makes it
                var mgr = new BrirarelManager();
                mgr.GetConfigAsync("127.0.0.1", srv.Port.ToString(), "operator", "", "secret", 0);
                Assert.True(WaitFor(() => mgr.ServerConfig != null, 10000));
                var channel = mgr.GetFrameChannel(cam);
                var queue = new FrameQueue<FrameInfo>(100);
                channel.AttachVideoQueue(Guid.NewGuid(), queue);
                mgr.UpdateCameras();

                Assert.True(WaitFor(() => queue.Count >= 3, 10000), string.Join(" | ", srv.Requests) + " upd=" + data.UpdatedSessions.Count + " q=" + queue.Count);
                var frame = queue.Dequeue();
                Assert.Equal(channel.RealTimeQueryId, frame.QueryId);
                Assert.Equal("image/jpeg", frame.ContentType);
                Assert.Equal(DataRoute.FrameTime, frame.TimeStamp);
                Assert.Equal(new byte[] { 0xFF, 0xD8, 1, 0xFF, 0xD9 }, frame.Frame);
                Assert.False(frame.IsArchive);
                // the update named the channel for the session the stream was opened with
                Assert.Equal(data.StreamSessions.Single(), data.UpdatedSessions.First());
                Assert.Contains(cam, data.QueriedChannels);

                // a lost stream is opened again under a new session, which the next update names
                data.EndFirstStream = true;
                Assert.True(WaitFor(() => data.StreamSessions.Count == 2 && data.UpdatedSessions.Contains(data.StreamSessions.Last()), 8000));
                queue.Clear();
                Assert.True(WaitFor(() => queue.Count > 0, 5000));

                // a part whose query id is no id is not taken as a frame, and the stream is opened again
                data.BadQueryId = true;
                Assert.True(WaitFor(() => data.StreamSessions.Count == 3, 8000));

                // a stream that falls silent but stays open is closed after 10 s and opened again
                data.SilentSession = data.StreamSessions.Last();
                Assert.True(WaitFor(() => data.StreamSessions.Count == 4 && data.UpdatedSessions.Contains(data.StreamSessions.Last()), 20000));
                mgr.ClearFrameReciever();
            }
        }

        [Fact]
        public void TooLargeH264TurnsTheChannelToTheAlternativeStream()
        {
            var description = new CydaTra.ConfigObjects.ChannelDescription { Id = Guid.NewGuid(), Name = "Gate", MainStreamFormat = global::Gardalor.Config.VideoStreamFormats.H264 };
            var channel = new FrameChannel(description, 100);
            var unsupported = 0;
            channel.VideoNotSupported += (s, e) => unsupported++;
            var queue = new FrameQueue<FrameInfo>(100);
            channel.AttachVideoQueue(Guid.NewGuid(), queue, null, 0, 0, true);
            var main = channel.GetQueriedChannels().First(q => q.QueryId == channel.RealTimeQueryId);
            Assert.Equal("main", main.streamtype);
            Assert.Equal("true", main.rawh264);

            // SPS of a 1920x1080 (1088 rows cropped by 8) and of a 2560x1440 baseline stream
            channel.SetVideoFrame(new FrameInfo { ContentType = "video, h264, I-frame", Frame = Sps(120, 68, 4), QueryId = channel.RealTimeQueryId });
            Assert.Equal(0, unsupported);
            Assert.True(WaitFor(() => queue.Count == 1, 3000));
            channel.GetQueriedChannels();
            channel.SetVideoFrame(new FrameInfo { ContentType = "video, h264, I-frame", Frame = Sps(160, 90, 0), QueryId = channel.RealTimeQueryId });

            Assert.Equal(1, unsupported);
            Assert.True(description.DisableH264);
            var alternative = channel.GetQueriedChannels().First(q => q.QueryId == channel.RealTimeQueryId);
            Assert.Equal("alternative", alternative.streamtype);
            Assert.Equal("false", alternative.rawh264);
        }

        private static byte[] Sps(int widthMbs, int heightMbs, int cropBottom)
        {
            Func<int, string> ue = v => new string('0', Convert.ToString(v + 1, 2).Length - 1) + Convert.ToString(v + 1, 2);
            var bits = Convert.ToString(66, 2).PadLeft(8, '0') + "0000000000101000" + ue(0) + ue(0) + ue(0) + ue(0) + ue(1) + "0" +
                       ue(widthMbs - 1) + ue(heightMbs - 1) + "11" + (cropBottom > 0 ? "1" + ue(0) + ue(0) + ue(0) + ue(cropBottom) : "0") + "01";
            bits = bits.PadRight((bits.Length + 7) / 8 * 8, '0');
            var nal = Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.Substring(i * 8, 8), 2));
            return new byte[] { 0, 0, 0, 1, 0x67 }.Concat(nal).Concat(new byte[] { 0, 0, 0, 1, 0x65, 0x88 }).ToArray();
        }

        [Fact]
        public void GroupsChannelsByServer()
        {
            Guid camA = Guid.NewGuid(), camB = Guid.NewGuid();
            using (var srvB = new LoopbackServer())
            using (var srvA = new LoopbackServer())
            {
                srvA.Routes["/configex"] = ctx => LoopbackServer.Answer(ctx, ConfigXml(new[] { Server(ServerA, srvA), Server(ServerB, srvB) },
                    Channel(camA, "A1", ServerA, false, "MJPEG", "MJPEG") + Channel(camB, "B1", ServerB, false, "MJPEG", "MJPEG"), ""));
                var dataA = new DataRoute(srvA, 1);
                var dataB = new DataRoute(srvB, 2);
                ConfigLoadedEventArgs res;
                var mgr = LogIn(srvA, out res);
                var queueA = new FrameQueue<FrameInfo>(100);
                var queueB = new FrameQueue<FrameInfo>(100);
                mgr.GetFrameChannel(camA).AttachVideoQueue(Guid.NewGuid(), queueA);
                mgr.GetFrameChannel(camB).AttachVideoQueue(Guid.NewGuid(), queueB);
                mgr.UpdateCameras();

                Assert.True(WaitFor(() => queueA.Count >= 2 && queueB.Count >= 2, 10000));
                Assert.Equal(1, queueA.Dequeue().Frame[2]);
                Assert.Equal(2, queueB.Dequeue().Frame[2]);
                Assert.Equal(new[] { camA }, dataA.QueriedChannels.Distinct());
                Assert.Equal(new[] { camB }, dataB.QueriedChannels.Distinct());

                // one server's stream falling silent is opened again while the other keeps sending
                dataA.SilentSession = dataA.StreamSessions.Single();
                Assert.True(WaitFor(() => dataA.StreamSessions.Count == 2, 20000));
                Assert.Single(dataB.StreamSessions);
            }
        }

        [Fact]
        public void MeasuresTheFlowAndBuffersByTime()
        {
            var t0 = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);
            var fps = new DateTimeFlowStatistics(1000, 5);
            for (int i = 0; i <= 50; i++)
                fps.Add(t0.AddMilliseconds(40 * i));
            Assert.Equal(25, fps.Fps, 3);
            Assert.Equal(40, fps.Max, 3);

            var buffer = new TimeBufferingQueue<FrameInfo>(t0, 5, 100);
            buffer.Enqueue(t0, new FrameInfo { ContentType = "image/jpeg", Frame = new byte[] { 1 } });
            buffer.Enqueue(t0.AddMilliseconds(10), new FrameInfo { ContentType = "image/jpeg", Frame = new byte[] { 2 } });
            Assert.False(buffer.HasData(t0.AddMilliseconds(50)));
            Assert.Null(buffer.Dequeue(t0.AddMilliseconds(50)));
            Assert.Equal(1, buffer.Dequeue(t0.AddMilliseconds(100)).Frame[0]);
            Assert.Equal(2, buffer.Dequeue(t0.AddMilliseconds(250)).Frame[0]);
            Assert.False(buffer.HasData(t0.AddMilliseconds(500)));

            // a full video queue drops whole groups, keeping the newest key frame and what follows it
            var queue = new VideoSoundQueue();
            foreach (var type in new[] { "video, h264, I-frame", "video, h264, P-frame", "video, h264, I-frame", "video, h264, P-frame" })
                queue.Enqueue(new FrameInfo { ContentType = type });
            Assert.Equal(2, queue.Count);
            Assert.True(queue.Dequeue().IsIndependantFrame());
        }

        // ---- loopback server and helpers ----

        private static BrirarelManager LogIn(LoopbackServer srv, out ConfigLoadedEventArgs result)
        {
            var mgr = PlatformDependentCreator.Instance.GetBrirarelManager();
            ConfigLoadedEventArgs got = null;
            var done = new ManualResetEventSlim();
            mgr.ConfigLoadedEvent += (s, a) => { got = a; done.Set(); };
            mgr.GetConfigAsync("127.0.0.1", srv.Port.ToString(), "operator", "", "secret", 0);
            Assert.True(done.Wait(10000), "no config answer");
            result = got;
            return mgr;
        }

        private static LoopbackServer ServeConfig(string channels)
        {
            var srv = new LoopbackServer();
            srv.Routes["/configex"] = ctx => LoopbackServer.Answer(ctx, ConfigXml(new[] { Server(ServerA, srv) }, channels, ""));
            return srv;
        }

        private static string Server(Guid id, LoopbackServer srv)
        {
            return "    <ServerInfo Id=\"" + id + "\" Name=\"Server " + srv.Port + "\" Url=\"127.0.0.1:" + srv.Port + "\" />\r\n";
        }

        private static string Channel(Guid id, string name, Guid server, bool ptz, string main, string alt, bool disabled = false)
        {
            return "    <ChannelInfo Id=\"" + id + "\" Name=\"" + name + "\" Description=\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(name + " camera")) +
                   "\" DeviceInfo=\"RTSP\" AttachedToServer=\"" + server + "\" IsDisabled=\"" + disabled.ToString().ToLower() +
                   "\" IsSoundOn=\"false\" IsArchivingEnabled=\"true\" AllowedArchive=\"true\" IsPtzOn=\"" + ptz.ToString().ToLower() + "\">\r\n      <Streams>\r\n" +
                   "        <StreamInfo StreamType=\"Main\" StreamFormat=\"" + main + "\" RotationMode=\"None\" />\r\n" +
                   "        <StreamInfo StreamType=\"Alternative\" StreamFormat=\"" + alt + "\" RotationMode=\"By180Degree\" />\r\n      </Streams>\r\n    </ChannelInfo>\r\n";
        }

        private static string ConfigXml(IEnumerable<string> servers, string channels, string secObjects, string mobile = "true")
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Configuration xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" Id=\"" + Guid.NewGuid() + "\" Revision=\"3\">\r\n" +
                   "  <Servers>\r\n" + string.Concat(servers) + "  </Servers>\r\n  <Channels>\r\n" + channels + "  </Channels>\r\n" +
                   "  <RootSecurityObject Id=\"" + Guid.NewGuid() + "\" Name=\"Root\">" + secObjects + "</RootSecurityObject>\r\n" +
                   "  <UserGroup>\r\n    <Id>" + Guid.NewGuid() + "</Id>\r\n    <Name>Operators</Name>\r\n    <CanConfigure>false</CanConfigure>\r\n    <CanPTZ>true</CanPTZ>\r\n" +
                   "    <CanGetTranscodedVideoFromMobileServer>" + mobile + "</CanGetTranscodedVideoFromMobileServer>\r\n  </UserGroup>\r\n</Configuration>";
        }

        private static string HttpUtility(string pathAndQuery, string name)
        {
            return pathAndQuery.Split('?', '&').Select(p => p.Split('=')).First(p => p[0] == name)[1];
        }

        private static object Field(object o, string name)
        {
            var type = o.GetType();
            while (type.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance) == null)
                type = type.BaseType;
            return type.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
        }

        private static bool WaitFor(Func<bool> done, int timeoutMs)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < timeoutMs)
                Thread.Sleep(20);
            return done();
        }

        /// <summary>
        /// Runs this thread's dispatcher (the client's DispatcherTimers tick on it) until done.
        /// </summary>
        private static bool Pump(Func<bool> done, int timeoutMs)
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < timeoutMs)
            {
                var frame = new DispatcherFrame();
                using (new Timer(_ => dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false)), null, 20, Timeout.Infinite))
                    Dispatcher.PushFrame(frame);
            }
            return done();
        }

        /// <summary>
        /// The /data route: a GET opens the multipart stream of a session, a POST with update=1
        /// sets the session's queries (DataQueryParams); each realtime query gets a JPEG part
        /// every 40 ms whose third byte is the given mark.
        /// </summary>
        private class DataRoute
        {
            public static readonly DateTime FrameTime = new DateTime(2026, 12, 1, 10, 0, 0, 250, DateTimeKind.Utc);
            public readonly ConcurrentQueue<string> StreamSessions = new ConcurrentQueue<string>();
            public readonly ConcurrentQueue<string> UpdatedSessions = new ConcurrentQueue<string>();
            public readonly ConcurrentQueue<Guid> QueriedChannels = new ConcurrentQueue<Guid>();
            public volatile bool EndFirstStream;
            public volatile bool BadQueryId;
            public volatile string SilentSession;
            private readonly ConcurrentDictionary<string, List<Guid>> _queries = new ConcurrentDictionary<string, List<Guid>>();

            public DataRoute(LoopbackServer srv, byte mark)
            {
                srv.Routes["/data"] = ctx =>
                {
                    var session = ctx.Request.QueryString["session"];
                    if (ctx.Request.QueryString["update"] == "1")
                    {
                        var body = XDocument.Load(new StreamReader(ctx.Request.InputStream, Encoding.UTF8));
                        var queries = body.Descendants("DataQueryChannelParams")
                            .Where(q => (string)q.Attribute("isinfochannel") != "true" && (string)q.Attribute("oneframeonly") != "true").ToList();
                        foreach (var q in queries)
                            QueriedChannels.Enqueue(Guid.Parse((string)q.Attribute("ChannelId")));
                        _queries[session] = queries.Select(q => Guid.Parse((string)q.Attribute("QueryId"))).ToList();
                        UpdatedSessions.Enqueue(session);
                        LoopbackServer.Answer(ctx, "", "text/plain");
                        return;
                    }
                    StreamSessions.Enqueue(session);
                    var first = StreamSessions.Count == 1;
                    ctx.Response.SendChunked = true;
                    ctx.Response.ContentType = "multipart/x-mixed-replace; boundary=myboundary";
                    var output = ctx.Response.OutputStream;
                    // the server opens the stream with a keep-alive part
                    var keepAlive = Encoding.ASCII.GetBytes("--myboundary\r\nContent-Type: text/html\r\nContent-Length: 10\r\n\r\nkeep-alive\r\n");
                    output.Write(keepAlive, 0, keepAlive.Length);
                    output.Flush();
                    while (srv.IsListening && !(first && EndFirstStream))
                    {
                        List<Guid> ids;
                        if (session != SilentSession && _queries.TryGetValue(session, out ids))
                        {
                            if (BadQueryId)
                            {
                                BadQueryId = false;
                                var bad = Encoding.ASCII.GetBytes("--myboundary\r\nContent-Type: image/jpeg\r\nContent-Length: 2\r\nQueryId: 7\r\n\r\nxx\r\n");
                                output.Write(bad, 0, bad.Length);
                            }
                            foreach (var id in ids)
                            {
                                var frame = new byte[] { 0xFF, 0xD8, mark, 0xFF, 0xD9 };
                                var head = Encoding.ASCII.GetBytes("--myboundary\r\nContent-Type: image/jpeg\r\nSubContent-Type: realtime\r\nTimestamp: 01.12.2026 10:00:00\r\n" +
                                    "Content-Length: " + frame.Length + "\r\nBinaryTimestamp: " + FrameTime.ToBinary() + "\r\nQueryId: " + id + "\r\n\r\n");
                                output.Write(head, 0, head.Length);
                                output.Write(frame, 0, frame.Length);
                                output.Write(new byte[] { 13, 10 }, 0, 2);
                            }
                            output.Flush();
                        }
                        Thread.Sleep(40);
                    }
                    ctx.Response.Close();
                };
            }
        }

        private sealed class LoopbackServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            public readonly int Port;
            public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
            public readonly ConcurrentDictionary<string, Action<HttpListenerContext>> Routes = new ConcurrentDictionary<string, Action<HttpListenerContext>>();

            public bool IsListening { get { return _listener.IsListening; } }

            public LoopbackServer()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                _listener.Start();
                new Thread(Listen) { IsBackground = true }.Start();
            }

            private void Listen()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = _listener.GetContext(); }
                    catch (Exception) { return; }
                    Requests.Enqueue(ctx.Request.Url.PathAndQuery);
                    Action<HttpListenerContext> route;
                    if (!Routes.TryGetValue(ctx.Request.Url.AbsolutePath, out route))
                        route = c => { c.Response.StatusCode = 404; c.Response.Close(); };
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try { route(ctx); }
                        catch (Exception) { }
                    });
                }
            }

            public static void Answer(HttpListenerContext ctx, string body, string contentType = "text/xml")
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.ContentType = contentType;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }

            public void Dispose()
            {
                _listener.Stop();
                _listener.Close();
            }
        }
    }
}
