extern alias gw036;
extern alias rp055;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Gardalor.Config;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.CameraStreamsStatistics
{
    /// <summary>
    /// The gateway program run as README starts it (mono, -settings/-serverid), against a config the
    /// server left in its data folder, answering on a loopback port its settings give.
    /// </summary>
    public class GatewayTests : IDisposable
    {
        private readonly Guid _serverId = Guid.NewGuid();
        private readonly Guid _camera = Guid.NewGuid();
        private readonly Guid _disabledCamera = Guid.NewGuid();
        private readonly Guid _newCamera = Guid.NewGuid();
        private readonly string _data = Path.Combine(Path.GetTempPath(), "gw036-" + Guid.NewGuid());
        private readonly TcpListener _mainServer = new TcpListener(IPAddress.Loopback, 0);
        private readonly int _port = FreePort();
        private Process _gateway;
        private readonly System.Collections.Concurrent.ConcurrentQueue<rp055::ServerCore.SpecialEventsRequest> _eventSearches = new System.Collections.Concurrent.ConcurrentQueue<rp055::ServerCore.SpecialEventsRequest>();
        private readonly StringBuilder _output = new StringBuilder();
        private readonly System.Collections.Concurrent.ConcurrentQueue<Gardalor.ClientServer.SubscribeEventsRequest> _subscriptions = new System.Collections.Concurrent.ConcurrentQueue<Gardalor.ClientServer.SubscribeEventsRequest>();
        private readonly System.Collections.Concurrent.ConcurrentQueue<Gardalor.Archiving.ArchiveFramesReceiverParams> _archiveStarts = new System.Collections.Concurrent.ConcurrentQueue<Gardalor.Archiving.ArchiveFramesReceiverParams>();

        /// <summary>What the gateway printed so far (its output is appended from other threads).</summary>
        private string Output { get { lock (_output) return _output.ToString(); } }

        public GatewayTests()
        {
            _mainServer.Start();
            Directory.CreateDirectory(Path.Combine(_data, "ConfigStorageBackup"));
            Directory.CreateDirectory(Path.Combine(_data, "Config"));
            // This server's own settings: with them the gateway opens its info channel to the server.
            using (var file = File.Create(Path.Combine(_data, "Config", "ServerSettings.xml")))
                new System.Xml.Serialization.XmlSerializer(typeof(ServerSettings)).Serialize(file, new ServerSettings { GatewaySettings = new ServerCore.GatewaySettings() });
            SaveConfig(withNewCamera: false);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private void SaveConfig(bool withNewCamera, int serverPort = 0, bool sound = false)
        {
            var config = new CommonConfig { Id = Guid.NewGuid(), RevId = Guid.NewGuid(), SuperUser = "root", SuperPass = "rootHash" };
            config.Servers.Add(new SecServer { Id = _serverId, Name = "Local", Ip = "127.0.0.1", Port = serverPort > 0 ? serverPort : ((IPEndPoint)_mainServer.LocalEndpoint).Port });
            var gate = new SecChannel { Id = _camera, Name = "Gate", IsSoundOn = sound };
            gate.StreamsSettings[Gardalor.StreamTypes.Main] = new CameraStreamSettings(Gardalor.StreamTypes.Main) { IsEnabled = true };
            gate.StreamsSettings[Gardalor.StreamTypes.Main].Parameters.StreamFormat = VideoStreamFormats.H264;
            config.ChannelsConfig.AddChannel(null, gate);
            config.ChannelsConfig.AddChannel(null, new SecChannel { Id = _disabledCamera, Name = "Old", IsDisabled = true });
            if (withNewCamera)
                config.ChannelsConfig.AddChannel(null, new SecChannel { Id = _newCamera, Name = "Yard" });
            config.Users.Add(new User { Id = Guid.NewGuid(), Name = "operator", PassHash = "hash1" });
            config.Users.Add(new User { Id = Guid.NewGuid(), Name = "viewer", PassHash = "hash2", Group = new UserGroup { CanGetTranscodedVideoFromMobileServer = true, CanReceiveMainStream = true } });
            File.WriteAllBytes(Path.Combine(_data, "ConfigStorageBackup", "BackupConfig.CmnConf"), Gardalor.Util.SerializationHelper.Serialize(config));
        }

        private Process StartGateway()
        {
            var settings = new ServerCore.GatewaySettings { Port = _port };
            var exe = typeof(gw036::CameraStreamsStatistics.GatewayService).Assembly.Location;
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" -settings " + Convert.ToBase64String(Gardalor.Util.SerializationHelper.Serialize(settings)) + " -serverid " + _serverId)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Path.GetDirectoryName(exe)
            };
            info.EnvironmentVariables["GARDALOR_DATA"] = _data;
            var process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        private bool WaitForPort()
        {
            for (var i = 0; i < 150; i++)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, _port);
                        return true;
                    }
                }
                catch (SocketException)
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
            return false;
        }

        private HttpStatusCode Send(string method, string pathAndQuery, byte[] body, out string answer, int timeoutMs = 30000)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _port + pathAndQuery);
            request.Method = method;
            request.Timeout = timeoutMs;
            if (body != null)
            {
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                answer = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        [Fact]
        public void GatewayStartsFromItsSettingsAndRefusesASecondInstanceOnThePort()
        {
            _gateway = StartGateway();
            Assert.True(WaitForPort(), "the gateway did not listen on its port");
            // Its info channel reached the main server on loopback.
            for (var i = 0; i < 50 && !_mainServer.Pending(); i++)
                System.Threading.Thread.Sleep(200);
            Assert.True(_mainServer.Pending());

            using (var second = StartGateway())
            {
                Assert.True(second.WaitForExit(60000), "the second gateway kept running");
                Assert.Equal(1, second.ExitCode);
            }
            Assert.False(_gateway.HasExited);
        }

        [Fact]
        public void StreamsStatisticsNeedsSignInAndALicence()
        {
            _gateway = StartGateway();
            Assert.True(WaitForPort());
            string answer;

            // Sign-in is checked first; then the licence, which no dongle here gives, so the
            // statistics stay behind it.
            Assert.Equal(HttpStatusCode.Forbidden, Send("POST", "/streamsstatistics?login=operator&password=wrong", Encoding.UTF8.GetBytes("{}"), out answer));
            var wrongPassword = answer;
            Assert.Equal(HttpStatusCode.Forbidden, Send("POST", "/streamsstatistics?login=operator&password=hash1", Encoding.UTF8.GetBytes("{}"), out answer));
            Assert.NotEqual(wrongPassword, answer);

            // The archive events stay behind the licence too.
            Assert.Equal(HttpStatusCode.Forbidden, Send("GET", "/archiveevents?eventid=" + Guid.NewGuid() + "&login=operator&password=hash1", null, out answer));
            Assert.Contains("licence", answer);

            // Unknown request names are not served.
            Assert.Equal(HttpStatusCode.NotFound, Send("GET", "/nosuchrequest", null, out answer));
        }

        [Fact]
        public void ChannelStatusTellsConfiguredChannelsFromUnknownOnes()
        {
            _gateway = StartGateway();
            Assert.True(WaitForPort());
            string answer;
            var unknown = Guid.NewGuid();
            var body = Encoding.UTF8.GetBytes("[\"" + _camera + "\",\"" + unknown + "\"]");
            Assert.Equal(HttpStatusCode.OK, Send("POST", "/channelstatus?login=operator&password=hash1", body, out answer));
            var response = JObject.Parse(answer);
            Assert.Equal(0, (int)response["ErrorCode"]);
            var statuses = ((JArray)response["Statuses"]).ToDictionary(t => (Guid)t["ChannelId"]);
            // The gateway opened the configured channel for the user; no stream runs on it yet.
            Assert.True((bool)statuses[_camera]["IsExist"]);
            Assert.True((bool)statuses[_camera]["IsConError"]);
            Assert.False((bool)statuses[_camera]["IsRecording"]);
            Assert.False((bool)statuses[unknown]["IsExist"]);

            // No channel list (GET, or a body that is not one): the empty answer.
            Assert.Equal(HttpStatusCode.OK, Send("GET", "/channelstatus?login=operator&password=hash1", null, out answer));
            Assert.Equal(1, (int)JObject.Parse(answer)["ErrorCode"]);
            Send("POST", "/channelstatus?login=operator&password=hash1", Encoding.UTF8.GetBytes("[1,"), out answer);
            Assert.Empty((JArray)JObject.Parse(answer)["Statuses"]);
        }

        [Fact]
        public void ChannelStatusAndStreamSizeComeFromTheFramesTheServerSends()
        {
            // The server answers the gateway's frames request for a channel with H.264 key frames (320x240), 10 a second.
            var h264 = Tests.CameraKit.CameraKitHost.H264("320x240");
            var requested = new System.Collections.Concurrent.ConcurrentQueue<Guid>();
            new System.Threading.Thread(() => ServeFrames(h264, requested)) { IsBackground = true }.Start();
            _gateway = StartGateway();
            Assert.True(WaitForPort());
            string answer;
            var body = Encoding.UTF8.GetBytes("[\"" + _camera + "\"]");
            var streaming = false;
            for (var i = 0; i < 50 && !streaming; i++)
            {
                Assert.Equal(HttpStatusCode.OK, Send("POST", "/channelstatus?login=operator&password=hash1", body, out answer));
                streaming = !(bool)JObject.Parse(answer)["Statuses"][0]["IsConError"];
                if (!streaming)
                    System.Threading.Thread.Sleep(200);
            }
            Assert.True(streaming, "the channel did not stream the server's frames\n" + Output);
            Assert.Contains(_camera, requested);

            // The streams' statistics (behind the licence in the program) measure the picture size of those frames.
            var statistics = new gw036::CameraStreamsStatistics.CameraStreamsSettingsProvider();
            statistics.Start();
            statistics.FrameReceived(_camera, Gardalor.IpDevices.ChannelStreamTypes.MainVideo, new Gardalor.Frames.Video.RawH264IFrame { SpecInitData = h264 });
            gw036::CameraStreamsStatistics.StreamStatistics stream;
            Assert.True(statistics.GetAllStreamsInfos().Single().ChannelStatistics.TryGetStreamStatistics(Gardalor.IpDevices.ChannelStreamTypes.MainVideo, out stream));
            gw036::Gardalor.RealTimeFrameProviding.Statistics.StreamSizeStat size;
            Assert.True(stream.TryGetStreamSize(out size));
            Assert.Equal(320, size.Size.Width);
            Assert.Equal(240, size.Size.Height);
        }

        [Fact]
        public void ArchiveFragmentsComeFromTheChannelsServer()
        {
            new System.Threading.Thread(() => ServeFrames(null, new System.Collections.Concurrent.ConcurrentQueue<Guid>())) { IsBackground = true }.Start();
            _gateway = StartGateway();
            Assert.True(WaitForPort(), Output);
            string answer;
            var query = "/archivefragments?channelid=" + _camera + "&login=operator&password=hash1&fromtime=01.12.2026 10:00:00&totime=01.12.2026 11:00:00";
            Assert.Equal(HttpStatusCode.OK, Send("GET", query, null, out answer));
            var fragments = System.Xml.Linq.XDocument.Parse(answer).Descendants("ArchiveFragment").ToList();
            Assert.Equal(2, fragments.Count);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 5, 0), DateTime.Parse(fragments[1].Element("FromTime").Value, null, System.Globalization.DateTimeStyles.AdjustToUniversal));
            Assert.Equal(new DateTime(2026, 12, 1, 10, 9, 0), DateTime.Parse(fragments[1].Element("ToTime").Value, null, System.Globalization.DateTimeStyles.AdjustToUniversal));

            // A time the processor cannot read is a bad request; an unknown channel is not found.
            Assert.Equal(HttpStatusCode.BadRequest, Send("GET", query.Replace("fromtime=01.12.2026", "fromtime=2026-12-01"), null, out answer));
            Assert.Contains("fromtime", answer);
            Assert.Equal(HttpStatusCode.NotFound, Send("GET", query.Replace(_camera.ToString(), Guid.NewGuid().ToString()), null, out answer));
        }

        [Fact]
        public void TheRunningServerStartsItsGatewayWhichAsksItForItsChannelsFrames()
        {
            // The built server (-instance 162) with a channel of the stand-in camera and a gateway port on its command line
            // (-gatewayport, none in its settings), on the port its config names (the gateway reaches its server there).
            using (var camera = new IpCamera.StandInCamera(Tests.CameraKit.CameraKitHost.H264("320x240"), null, "admin", "secret"))
            {
                var channel = Tests.CameraKit.CameraKitHost.RtspChannel(camera);
                channel.Id = _camera;
                var withPlugins = Tests.NetworkServer.RunningServer.WithPlugins(new string[0], channel);
                var serverPort = FreePort();
                Action<string> prepare = app =>
                {
                    withPlugins(app);
                    var written = Path.Combine(app, "Config", "SingleServerConfig.xml");
                    File.WriteAllText(written, File.ReadAllText(written).Replace("<Users />", "<Users><User><Name>operator</Name><PassHash>hash1</PassHash></User></Users>")
                        .Replace("<Port>8080</Port>", "<Port>" + serverPort + "</Port>"));
                    var settings = ServerSettings.GetDefaultServerSettings(2);
                    settings.IsPortOpeningEnable = false;
                    using (var file = File.Create(Path.Combine(app, "Config", "ServerSettings.xml")))
                        new System.Xml.Serialization.XmlSerializer(typeof(ServerSettings)).Serialize(file, settings);
                };
                using (var server = new Tests.NetworkServer.RunningServer(instance: 162, prepareApp: prepare, port: serverPort, arguments: "-gatewayport " + _port))
                {
                    Assert.True(server.WaitForLog("Gateway: Network server started, port " + _port, 60), server.Log);
                    Assert.True(server.WaitForLog("Channel " + channel.Name + " (" + channel.Id + ") started.", 60), server.Log);
                    // A client of the server reaches the gateway through the server's forward; the gateway opens the channel,
                    // which asks the server for its live frames: the server (no licence key) refuses them.
                    var forwarded = server.Http("/channelstatus?login=operator&password=hash1&channelid=" + _camera);
                    Assert.Contains("ErrorCode", forwarded);
                    string answer;
                    var body = Encoding.UTF8.GetBytes("[\"" + _camera + "\"]");
                    Assert.Equal(HttpStatusCode.OK, Send("POST", "/channelstatus?login=operator&password=hash1", body, out answer));
                    Assert.True((bool)JObject.Parse(answer)["Statuses"][0]["IsExist"], answer);
                    Assert.True(server.WaitForLog("Channel " + _camera + ": the server refused its frames: License error", 20), server.Log);
                    // The channel's events: the server signs the gateway's info channel in as the config's super user, then
                    // (no licence key) refuses it.
                    Assert.True(server.WaitForLog("Channel " + _camera + ": the server refused its events: License error", 20), server.Log);
                }
            }
        }

        /// <summary>The main server's side of the gateway's frames requests, until the test ends.</summary>
        private void ServeFrames(byte[] h264, System.Collections.Concurrent.ConcurrentQueue<Guid> requested, byte[] parameterSets = null)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _mainServer.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new System.Threading.Thread(() =>
                {
                    using (client)
                    {
                        try
                        {
                            var stream = client.GetStream();
                            stream.ReadTimeout = 10000;
                            object request;
                            if (!Gardalor.Network.RequestFraming.TryReadObject(stream, out request))
                                return;
                            var channelId = (Guid)request.GetType().GetProperty("ChannelId").GetValue(request);
                            if (request is rp055::ServerCore.GetFragmentsIntervalRequest fragments)
                            {
                                // The channel's recordings: two fragments in the asked range.
                                var from = fragments.FromTime;
                                Gardalor.Network.RequestFraming.WriteObject(stream, new[]
                                {
                                    new Gardalor.Archiving.VideoFragment(Guid.NewGuid(), new Gardalor.Archiving.FrameLink(channelId, from.AddMinutes(1), null), new Gardalor.Archiving.FrameLink(channelId, from.AddMinutes(2), null)),
                                    new Gardalor.Archiving.VideoFragment(Guid.NewGuid(), new Gardalor.Archiving.FrameLink(channelId, from.AddMinutes(5), null), new Gardalor.Archiving.FrameLink(channelId, from.AddMinutes(9), null))
                                });
                                Gardalor.Network.RequestFraming.WriteEnd(stream);
                                return;
                            }
                            if (request is rp055::ServerCore.SpecialEventsRequest special)
                            {
                                // The channel's recorded events: one face event.
                                _eventSearches.Enqueue(special);
                                var face = new Gardalor.RealTimeFrameProviding.FaceDetectedEvent(DateTime.UtcNow, new byte[] { 1 }, Guid.NewGuid(), Guid.Empty, 0.1, 0.2, 0.3, 0.4);
                                var found = Gardalor.RealTimeFrameProviding.CoreEvent.CreateChannelEvent(channelId, face, new Gardalor.RealTimeFrameProviding.SystemInitiator(Gardalor.SystemInitiatorTypes.ArchiveModule), Gardalor.RealTimeFrameProviding.EventCategories.Alarm);
                                Gardalor.Network.RequestFraming.WriteObject(stream, new Gardalor.Archiving.FindSpecialEventsResult(null, new Gardalor.RealTimeFrameProviding.IArchiveEvent[] { found }));
                                Gardalor.Network.RequestFraming.WriteEnd(stream);
                                return;
                            }
                            if (request is rp055::ServerCore.ArchiveFramesRequest archive)
                            {
                                // The recorded frames from the time asked: each frame, its link, then its bytes.
                                _archiveStarts.Enqueue(archive.ReceiverParams);
                                for (var i = 0; i < 5; i++)
                                {
                                    var time = archive.ReceiverParams.VideoLink.Timestmp.AddSeconds(i);
                                    Gardalor.Network.RequestFraming.WriteObject(stream, Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawH264IFrame { SpecInitData = h264, TimeStamp = time }));
                                    Gardalor.Network.RequestFraming.WriteObject(stream, new Gardalor.Archiving.FrameLink(channelId, time, null));
                                    Gardalor.Network.RequestFraming.WriteObject(stream, h264);
                                }
                                Gardalor.Network.RequestFraming.WriteEnd(stream);
                                return;
                            }
                            if (request is Gardalor.ClientServer.SubscribeEventsRequest subscribe)
                            {
                                _subscriptions.Enqueue(subscribe);
                                Gardalor.Network.RequestFraming.WriteEnd(stream);
                                return;
                            }
                            if (request is Gardalor.ClientServer.InfoChannelRequest)
                            {
                                // The info channel: a face event of the channel every half second.
                                for (var i = 0; i < 40; i++)
                                {
                                    var face = new Gardalor.RealTimeFrameProviding.FaceDetectedEvent(DateTime.UtcNow, new byte[] { 1 }, Guid.NewGuid(), Guid.Empty, 0.1, 0.2, 0.3, 0.4);
                                    Gardalor.Network.RequestFraming.WriteObject(stream, Gardalor.RealTimeFrameProviding.CoreEvent.CreateChannelEvent(channelId, face, new Gardalor.RealTimeFrameProviding.SystemInitiator(Gardalor.SystemInitiatorTypes.ArchiveModule), Gardalor.RealTimeFrameProviding.EventCategories.Alarm));
                                    System.Threading.Thread.Sleep(500);
                                }
                                return;
                            }
                            if (request is rp055::ServerCore.ProxyRequest sound && !sound.IsVideo)
                            {
                                // The channel's sound (asked only when the channel's sound is on): 100 ms of A-law a part.
                                for (var i = 0; i < 100; i++)
                                {
                                    var frame = new Gardalor.Frames.Sound.RawG711AFrame { TimeStamp = DateTime.UtcNow };
                                    Gardalor.Network.RequestFraming.WriteObject(stream, new Gardalor.RealTimeFrameProviding.FrameRef(Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(frame), channelId));
                                    Gardalor.Network.RequestFraming.WriteObject(stream, new[] { Enumerable.Range(0, 800).Select(n => (byte)(n * 37 + i)).ToArray() });
                                    System.Threading.Thread.Sleep(100);
                                }
                                return;
                            }
                            if (!(request is rp055::ServerCore.ProxyRequest live) || !live.IsVideo || live.StreamType != Gardalor.StreamTypes.Main)
                                return;
                            requested.Enqueue(channelId);
                            for (var i = 0; i < 100; i++)
                            {
                                var frame = new Gardalor.Frames.Video.RawH264IFrame { SpecInitData = parameterSets ?? h264, TimeStamp = DateTime.UtcNow };
                                Gardalor.Network.RequestFraming.WriteObject(stream, new Gardalor.RealTimeFrameProviding.FrameRef(Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(frame), channelId));
                                Gardalor.Network.RequestFraming.WriteObject(stream, new[] { h264 });
                                System.Threading.Thread.Sleep(100);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }) { IsBackground = true }.Start();
            }
        }

        [Fact]
        public void VideoStreamsTheChannelsLiveFramesAsMultipartParts()
        {
            var h264 = Tests.CameraKit.CameraKitHost.H264("320x240");
            var requested = new System.Collections.Concurrent.ConcurrentQueue<Guid>();
            new System.Threading.Thread(() => ServeFrames(h264, requested)) { IsBackground = true }.Start();
            _gateway = StartGateway();
            Assert.True(WaitForPort());
            string answer;
            Assert.Equal(HttpStatusCode.NotFound, Send("GET", "/video?channelid=" + Guid.NewGuid() + "&login=viewer&password=hash2", null, out answer));
            Assert.Equal(HttpStatusCode.OK, Send("GET", "/video?channelid=" + _camera + "&streamtype=Alternative&login=viewer&password=hash2", null, out answer));
            Assert.Contains("(Alternative) is disabled", answer);

            // The channel's frames as the server sends them: a part per frame, its header then its bytes.
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _port + "/video?channelid=" + _camera + "&login=viewer&password=hash2");
            request.Timeout = 15000;
            request.ReadWriteTimeout = 15000;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                Assert.StartsWith("multipart/x-mixed-replace", response.ContentType);
                var header = new StringBuilder();
                while (!header.ToString().EndsWith("\r\n\r\n"))
                {
                    var b = stream.ReadByte();
                    Assert.True(b >= 0, "the stream ended: " + header + "\n" + Output);
                    header.Append((char)b);
                }
                Assert.StartsWith("--myboundary\r\nContent-Type: video, h264, I-frame\r\n", header.ToString());
                Assert.Contains("Content-Length: " + h264.Length + "\r\n", header.ToString());
                var picture = new byte[h264.Length];
                for (var read = 0; read < picture.Length;)
                    read += stream.Read(picture, read, picture.Length - read);
                Assert.Equal(h264, picture);
            }
        }

        /// <summary>The stream's SPS and PPS, each after a 4-byte start code, as a camera's key frame carries them.</summary>
        private static byte[] ParameterSets(byte[] h264)
        {
            var starts = Enumerable.Range(0, h264.Length - 4).Where(i => h264[i] == 0 && h264[i + 1] == 0 && h264[i + 2] == 0 && h264[i + 3] == 1).ToList();
            var sets = new System.Collections.Generic.List<byte>();
            for (var n = 0; n < starts.Count - 1; n++)
                if ((h264[starts[n] + 4] & 0x1f) == 7 || (h264[starts[n] + 4] & 0x1f) == 8)
                    sets.AddRange(h264.Skip(starts[n]).Take(starts[n + 1] - starts[n]));
            return sets.ToArray();
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var bytes = new byte[count];
            for (var read = 0; read < count;)
            {
                var n = stream.Read(bytes, read, count - read);
                Assert.True(n > 0, "the stream ended");
                read += n;
            }
            return bytes;
        }

        [Fact]
        public void FlvStreamsTheChannelsH264FramesAsFlvTags()
        {
            var h264 = Tests.CameraKit.CameraKitHost.H264("320x240");
            var sets = ParameterSets(h264);
            var requested = new System.Collections.Concurrent.ConcurrentQueue<Guid>();
            new System.Threading.Thread(() => ServeFrames(h264, requested, sets)) { IsBackground = true }.Start();
            _gateway = StartGateway();
            Assert.True(WaitForPort(), Output);
            string answer;
            Assert.Equal(HttpStatusCode.NotFound, Send("GET", "/flv?channelid=" + Guid.NewGuid() + "&login=viewer&password=hash2", null, out answer));

            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _port + "/flv?channelid=" + _camera + "&streamtype=mainvideo&login=viewer&password=hash2");
            request.Timeout = 20000;
            request.ReadWriteTimeout = 20000;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                Assert.StartsWith("video/x-flv", response.ContentType);
                Assert.Equal(new byte[] { (byte)'F', (byte)'L', (byte)'V', 1, 5, 0, 0, 0, 9, 0, 0, 0, 0 }, ReadExactly(stream, 13));
                // Tags: metadata (0x12), the video config (0x09, AVC sequence header with the SPS), then per frame a
                // time tag (0x80) and the frame (0x09, key frame, NAL unit, its bytes).
                var tags = new System.Collections.Generic.List<Tuple<byte, byte[]>>();
                while (tags.Count < 5)
                {
                    var header = ReadExactly(stream, 11);
                    var size = header[1] << 16 | header[2] << 8 | header[3];
                    tags.Add(Tuple.Create(header[0], ReadExactly(stream, size)));
                    ReadExactly(stream, 4);
                }
                Assert.Equal(new byte[] { 0x12, 0x09, 0x80, 0x09, 0x80 }, tags.Select(t => t.Item1).ToArray());
                var config = tags[1].Item2;
                Assert.Equal(new byte[] { 0x17, 0, 0, 0, 1, 1, sets[5], sets[6], sets[7] }, config.Take(9).ToArray());
                var frame = tags[3].Item2;
                Assert.Equal(new byte[] { 0x17, 1 }, frame.Take(2).ToArray());
                Assert.Equal(h264, frame.Skip(9).ToArray());
            }
        }

        [Fact]
        public void SiteSnapshotsAreBehindTheLicenceAndItsPipelineEncodesTheFramesAsJpeg()
        {
            var h264 = Tests.CameraKit.CameraKitHost.H264("320x240");
            new System.Threading.Thread(() => ServeFrames(h264, new System.Collections.Concurrent.ConcurrentQueue<Guid>())) { IsBackground = true }.Start();
            _gateway = StartGateway();
            Assert.True(WaitForPort(), Output);
            string answer;
            // The site processor checks the gateway's licence itself: no key here, so it is refused.
            Assert.Equal(HttpStatusCode.Forbidden, Send("GET", "/site?channelid=" + _camera + "&resolutionx=160&resolutiony=120&login=viewer&password=hash2", null, out answer));
            Assert.Contains("licence", answer);

            // Behind it, its frame pipeline: a key frame decoded at the asked size, turned as the stream's
            // rotation says and encoded as JPEG for each subscriber.
            var type = typeof(gw036::CameraStreamsStatistics.GatewayService).Assembly.GetType("CameraStreamsStatistics.RotatingFramePipeline");
            using (var pipeline = (IDisposable)Activator.CreateInstance(type, new gw036::Frames2.FrameSourceFactory(), 160, 120, 0, true, false, RotationModes.By90ClockwiseDegree, false))
            {
                var output = new Gardalor.RealTimeFrameProviding.FrameQueue(5);
                type.GetMethod("Subscribe", new[] { typeof(Guid), typeof(Gardalor.RealTimeFrameProviding.FrameQueue), typeof(int), typeof(bool) }).Invoke(pipeline, new object[] { Guid.NewGuid(), output, 0, false });
                var input = type.GetMethod("FrameQueue").Invoke(pipeline, null);
                var frame = new Gardalor.RealTimeFrameProviding.FrameRef(Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawH264IFrame { SpecInitData = h264, TimeStamp = DateTime.UtcNow }), _camera);
                frame.FrameWrapper.UndecodedRefData = gw036::Imaging.EventStreamChunkFactory.Create(h264);
                input.GetType().GetMethod("Enqueue").Invoke(input, new object[] { frame });
                using (var jpeg = output.Dequeue(15000))
                {
                    Assert.NotNull(jpeg);
                    Assert.Equal(Gardalor.FrameEncodingFormats.MJPEG, jpeg.FrameWrapper.EncodingFormat);
                    using (var picture = System.Drawing.Image.FromStream(new MemoryStream(jpeg.FrameWrapper.UndecodedRefData.GetPixels())))
                    {
                        Assert.Equal(120, picture.Width);
                        Assert.Equal(160, picture.Height);
                    }
                }
            }
        }

        [Fact]
        public void MobileStreamsJpegPicturesOfItsOwnChannelsAndLeavesOthersServersChannelsToThem()
        {
            // The camera is this server's; the new camera is bound to another server that answers.
            var other = new TcpListener(IPAddress.Loopback, 0);
            other.Start();
            var config = (CommonConfig)Gardalor.Util.SerializationHelper.Deserialize(File.ReadAllBytes(Path.Combine(_data, "ConfigStorageBackup", "BackupConfig.CmnConf")));
            var otherServer = new SecServer { Id = Guid.NewGuid(), Name = "Other", Ip = "127.0.0.1", Port = ((IPEndPoint)other.LocalEndpoint).Port };
            config.Servers.Add(otherServer);
            config.ChannelsConfig.AddChannel(null, new SecChannel { Id = _newCamera, Name = "Yard" });
            config.ChannelsBindings[_camera] = new ChannelBindings { ServerId = _serverId };
            config.ChannelsBindings[_newCamera] = new ChannelBindings { ServerId = otherServer.Id };
            File.WriteAllBytes(Path.Combine(_data, "ConfigStorageBackup", "BackupConfig.CmnConf"), Gardalor.Util.SerializationHelper.Serialize(config));
            Gardalor.ConfigProviding.SingleServerConfigReader.Save(new Gardalor.ConfigProviding.SingleServerConfig { Config = config }, Path.Combine(_data, "Config", "SingleServerConfig.xml"));
            var pinged = false;
            new System.Threading.Thread(() =>
            {
                using (var client = other.AcceptTcpClient())
                {
                    pinged = true;
                    var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n");
                    client.GetStream().Write(answer, 0, answer.Length);
                }
            }) { IsBackground = true }.Start();
            var h264 = Tests.CameraKit.CameraKitHost.H264("320x240");
            var requested = new System.Collections.Concurrent.ConcurrentQueue<Guid>();
            new System.Threading.Thread(() => ServeFrames(h264, requested)) { IsBackground = true }.Start();
            _gateway = StartGateway();
            Assert.True(WaitForPort(), Output);

            // The other server's channel: it answers, so the request is left to it (no picture here).
            string answer;
            Assert.Equal(HttpStatusCode.OK, Send("GET", "/mobile?channelid=" + _newCamera + "&login=viewer&password=hash2", null, out answer));
            Assert.Equal("", answer);
            Assert.True(pinged);
            Assert.DoesNotContain(_newCamera, requested);

            // This server's channel: the channel's H.264 frames come as JPEG pictures, one part each.
            Assert.Equal(new System.Drawing.Size(320, 240), FirstMobilePicture("/mobile?channelid=" + _camera + "&login=viewer&password=hash2&fps=5"));
            other.Stop();
        }

        /// <summary>The size of the first JPEG part of a mobile stream.</summary>
        private System.Drawing.Size FirstMobilePicture(string pathAndQuery)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _port + pathAndQuery);
            request.Timeout = 20000;
            request.ReadWriteTimeout = 20000;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                var header = new StringBuilder();
                while (!header.ToString().EndsWith("\r\n\r\n"))
                {
                    var b = stream.ReadByte();
                    Assert.True(b >= 0, "the stream ended: " + header + "\n" + Output);
                    header.Append((char)b);
                }
                Assert.StartsWith("--myboundary\r\nContent-Type: image/jpeg\r\n", header.ToString());
                var length = int.Parse(System.Text.RegularExpressions.Regex.Match(header.ToString(), "Content-Length: (\\d+)").Groups[1].Value);
                using (var picture = System.Drawing.Image.FromStream(new MemoryStream(ReadExactly(stream, length))))
                    return picture.Size;
            }
        }

        [Fact]
        public void MobileArchivePlaysTheChannelsRecordedFramesFromItsServer()
        {
            // The channel is this server's (load balancing leaves it here).
            var config = (CommonConfig)Gardalor.Util.SerializationHelper.Deserialize(File.ReadAllBytes(Path.Combine(_data, "ConfigStorageBackup", "BackupConfig.CmnConf")));
            config.ChannelsBindings[_camera] = new ChannelBindings { ServerId = _serverId };
            File.WriteAllBytes(Path.Combine(_data, "ConfigStorageBackup", "BackupConfig.CmnConf"), Gardalor.Util.SerializationHelper.Serialize(config));
            Gardalor.ConfigProviding.SingleServerConfigReader.Save(new Gardalor.ConfigProviding.SingleServerConfig { Config = config }, Path.Combine(_data, "Config", "SingleServerConfig.xml"));
            var h264 = Tests.CameraKit.CameraKitHost.H264("320x240");
            new System.Threading.Thread(() => ServeFrames(h264, new System.Collections.Concurrent.ConcurrentQueue<Guid>())) { IsBackground = true }.Start();
            _gateway = StartGateway();
            Assert.True(WaitForPort(), Output);

            // The recorded frames the server answers (each frame's bytes after its link) come as JPEG pictures.
            Assert.Equal(new System.Drawing.Size(320, 240), FirstMobilePicture("/mobile?channelid=" + _camera + "&login=viewer&password=hash2&mode=archive&starttime=01.12.2026%2010:00:00"));
            Assert.True(_archiveStarts.TryDequeue(out var start));
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc), start.VideoLink.Timestmp);
            Assert.True(start.IsForward);
        }

        [Fact]
        public void HlsSessionGivesAPlaylistOfTransportStreamSegmentsOfTheChannel()
        {
            var h264 = Tests.CameraKit.CameraKitHost.H264("320x240");
            new System.Threading.Thread(() => ServeFrames(h264, new System.Collections.Concurrent.ConcurrentQueue<Guid>(), ParameterSets(h264))) { IsBackground = true }.Start();
            SaveConfig(withNewCamera: false, sound: true);
            _gateway = StartGateway();
            Assert.True(WaitForPort(), Output);
            string answer;
            // The session: signed in by the query, it answers the playlist's name once a first segment is made.
            Assert.Equal(HttpStatusCode.Forbidden, Send("GET", "/hls/auth?channelid=" + _camera, null, out answer));
            Assert.Equal(HttpStatusCode.OK, Send("GET", "/hls/auth?channelid=" + _camera + "&login=viewer&password=hash2", null, out answer, 60000));
            Assert.Matches("^[0-9a-f]{32}\\.m3u8$", answer);

            // The playlist lists the segments (2 s each, from key frame to key frame); a segment is MPEG-TS.
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _port + "/hls/" + answer);
            string playlist;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                Assert.StartsWith("application/vnd.apple.mpegurl", response.ContentType);
                playlist = reader.ReadToEnd();
            }
            Assert.StartsWith("#EXTM3U", playlist);
            var segment = playlist.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).First(line => line.EndsWith(".ts"));
            Assert.StartsWith(answer.Substring(0, 32), segment);
            Assert.InRange(double.Parse(System.Text.RegularExpressions.Regex.Match(playlist, "#EXTINF:([0-9.]+),").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), 2.0, 3.0);
            request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _port + "/hls/" + segment);
            var file = Path.Combine(_data, segment);
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var copy = File.Create(file))
                stream.CopyTo(copy);
            // FFmpeg reads it as the channel's H.264 video.
            var probe = new ProcessStartInfo("ffprobe", "-v error -show_entries stream=codec_name,width,height -of csv=p=0 " + file) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(probe))
            {
                Assert.StartsWith("h264,320,240", process.StandardOutput.ReadToEnd().Trim());
                process.WaitForExit(10000);
            }
            // The channel's sound is on: the segments made once its A-law sound has come carry it as AAC.
            System.Threading.Thread.Sleep(5000);
            using (var response = (HttpWebResponse)WebRequest.Create("http://127.0.0.1:" + _port + "/hls/" + answer).GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                segment = reader.ReadToEnd().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Last(line => line.EndsWith(".ts"));
            using (var response = (HttpWebResponse)WebRequest.Create("http://127.0.0.1:" + _port + "/hls/" + segment).GetResponse())
            using (var stream = response.GetResponseStream())
            using (var copy = File.Create(file + ".last.ts"))
                stream.CopyTo(copy);
            probe = new ProcessStartInfo("ffprobe", "-v error -show_entries stream=codec_name -of csv=p=0 " + file + ".last.ts") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(probe))
            {
                Assert.Contains("aac", process.StandardOutput.ReadToEnd());
                process.WaitForExit(10000);
            }
        }

        /// <summary>The hls worker's frame processor and muxer: with the channel's G.711 A-law sound among its H.264 frames,
        /// the segments opened once sound has come carry it as AAC.</summary>
        [Fact]
        public void HlsSegmentsCarryTheChannelsSound()
        {
            var h264 = Tests.CameraKit.CameraKitHost.H264("320x240");
            var assembly = typeof(gw036::CameraStreamsStatistics.GatewayService).Assembly;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            var parameters = Activator.CreateInstance(assembly.GetType("CameraStreamsStatistics.HlsParameters"), flags, null,
                new object[] { "sound.m3u8", _camera, null, Gardalor.StreamTypes.Main, false, true, 1.0, DateTime.UtcNow, false }, null);
            var type = assembly.GetType("CameraStreamsStatistics.HlsFrameProcessor");
            var segments = new System.Collections.Generic.List<byte[]>();
            var chunk = System.Linq.Expressions.Expression.Parameter(assembly.GetType("CameraStreamsStatistics.HlsChunk"));
            var handler = System.Linq.Expressions.Expression.Lambda(typeof(Action<>).MakeGenericType(chunk.Type), System.Linq.Expressions.Expression.Call(
                System.Linq.Expressions.Expression.Constant(segments), "Add", null, System.Linq.Expressions.Expression.Field(chunk, "Data")), chunk).Compile();
            using (var processor = (IDisposable)Activator.CreateInstance(type, flags, null, new object[] { parameters, 10.0 }, null))
            {
                type.GetEvent("ChunkReady").AddEventHandler(processor, handler);
                var start = DateTime.UtcNow;
                Action<Gardalor.Frames.RawFrame, byte[]> enqueue = (frame, bytes) =>
                {
                    var frameRef = new Gardalor.RealTimeFrameProviding.FrameRef(Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(frame), _camera);
                    frameRef.FrameWrapper.UndecodedRefData = gw036::Imaging.EventStreamChunkFactory.Create(bytes);
                    type.GetMethod("EnqueueFrame").Invoke(processor, new object[] { frameRef });
                };
                // 5 s of 10 key frames a second, each followed by 100 ms of sound (800 A-law samples).
                for (var i = 0; i < 50; i++)
                {
                    enqueue(new Gardalor.Frames.Video.RawH264IFrame { SpecInitData = ParameterSets(h264), TimeStamp = start.AddMilliseconds(100 * i) }, h264);
                    enqueue(new Gardalor.Frames.Sound.RawG711AFrame { TimeStamp = start.AddMilliseconds(100 * i + 50) }, Enumerable.Range(0, 800).Select(n => (byte)(n * 37 + i)).ToArray());
                }
            }
            Assert.Equal(2, segments.Count);
            var file = Path.Combine(_data, "sound1.ts");
            File.WriteAllBytes(file, segments[1]);
            var probe = new ProcessStartInfo("ffprobe", "-v error -count_packets -show_entries stream=codec_name,sample_rate,nb_read_packets -of csv=p=0 " + file) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(probe))
            {
                // the video, and its 2 s of sound in AAC frames of 1024 samples
                var streams = process.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.Trim()).Distinct().ToArray();
                Assert.Equal(2, streams.Length);
                Assert.StartsWith("h264,", streams[0]);
                Assert.Equal("aac,8000,16", streams[1]);
                process.WaitForExit(10000);
            }
        }

        private class ConfigReader : ICommonConfigReader
        {
            public CommonConfig Config;
            public CommonConfig GetCommonConfig() => Config;
        }

        /// <summary>The gateway's archive events processor behind its licence check (the program refuses it without a key).</summary>
        [Fact]
        public void ArchiveEventsAreSearchedOnTheChannelsServer()
        {
            new System.Threading.Thread(() => ServeFrames(new byte[0], new System.Collections.Concurrent.ConcurrentQueue<Guid>())) { IsBackground = true }.Start();
            var config = (CommonConfig)Gardalor.Util.SerializationHelper.Deserialize(File.ReadAllBytes(Path.Combine(_data, "ConfigStorageBackup", "BackupConfig.CmnConf")));
            config.ChannelsBindings[_camera] = new ChannelBindings { ServerId = _serverId };
            var reader = new ConfigReader { Config = config };
            var type = typeof(gw036::CameraStreamsStatistics.GatewayService).Assembly.GetType("CameraStreamsStatistics.ArchiveEventsRequestProcessor");
            Func<string, string> ask = query =>
            {
                var processor = (rp055::ServerCore.RequestProcessorBase)Activator.CreateInstance(type, new object[] { new rp055::ServerCore.RequestContext(),
                    new ConfigAuthorizator(reader), new gw036::CameraStreamsStatistics.GatewayChannelsConfigReader(reader), new gw036::Imaging.ServerEventArchive(reader) });
                var output = new MemoryStream();
                var endPoint = new IPEndPoint(IPAddress.Loopback, 1);
                processor.ProcessHttpRequest("GET", new Uri("http://127.0.0.1/archiveevents?channelid=" + _camera + query), new System.Collections.Specialized.NameValueCollection(),
                    new MemoryStream(), endPoint, endPoint, output, null, config.Users.First(u => u.Name == "viewer"));
                return Encoding.UTF8.GetString(output.ToArray());
            };
            Assert.StartsWith("HTTP/1.1 400 ", ask(""));
            Assert.EndsWith("eventid is required", ask(""));
            Assert.True(_eventSearches.IsEmpty);

            var eventType = Guid.NewGuid();
            var answer = ask("&eventid=" + eventType + "&starttime=2026-12-01T10:00:00.000Z&endtime=2026-12-02T10:00:00.000Z&searchlimit=5");
            rp055::ServerCore.SpecialEventsRequest search;
            Assert.True(_eventSearches.TryDequeue(out search));
            Assert.Equal(new[] { _camera }, search.Options.SelectedChannels.Items.ToArray());
            Assert.Equal(eventType, search.Options.SelectedEventTypeId);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc), search.Options.StartTime);
            Assert.Equal(new DateTime(2026, 12, 2, 10, 0, 0, DateTimeKind.Utc), search.Options.FinishTime);
            Assert.Equal(5, search.Options.Limit);
            Assert.Equal(config.SuperUser, search.AuthInfo.UserName);
            // The gateway loads no plug-ins, so it has no DTO converter for the face event: it is skipped.
            Assert.StartsWith("HTTP/1.1 200 ", answer);
            Assert.EndsWith("[]", answer);
        }

        [Fact]
        public void EventsStreamKeepsTheClientAliveWhileTheChannelHasNoEvents()
        {
            _gateway = StartGateway();
            Assert.True(WaitForPort());
            string answer;
            Assert.Equal(HttpStatusCode.NotFound, Send("GET", "/events?channelid=" + Guid.NewGuid() + "&login=operator&password=hash1", null, out answer));
            // The raw camera events of a channel: the same checks before the stream opens.
            Assert.Equal(HttpStatusCode.NotFound, Send("GET", "/cameraevents?channelid=" + Guid.NewGuid() + "&login=operator&password=hash1", null, out answer));
            Assert.Equal(HttpStatusCode.Forbidden, Send("GET", "/cameraevents?channelid=" + _camera + "&login=operator&password=wrong", null, out answer));

            // The multipart stream stays open; with no event from the channel a keep-alive part comes every 2.5 s.
            var received = ReadStreamUntil("/events?channelid=" + _camera + "&login=operator&password=hash1", "--myboundary\r\nContent-Type: text/plain");
            Assert.StartsWith("HTTP/1.1 200", received);
            Assert.Contains("Content-Type: multipart/mixed; boundary=myboundary", received);
            Assert.Contains("--myboundary\r\nContent-Type: text/plain\r\nContent-Length: 0", received);
        }

        /// <summary>The stream's text from a GET until it has the text looked for (or 10 s passed).</summary>
        private string ReadStreamUntil(string pathAndQuery, string lookedFor)
        {
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, _port);
                var stream = client.GetStream();
                stream.ReadTimeout = 10000;
                var request = Encoding.ASCII.GetBytes("GET " + pathAndQuery + " HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
                stream.Write(request, 0, request.Length);
                var received = new StringBuilder();
                var buffer = new byte[4096];
                var started = DateTime.UtcNow;
                while (!received.ToString().Contains(lookedFor) && DateTime.UtcNow - started < TimeSpan.FromSeconds(10))
                {
                    var read = stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                        break;
                    received.Append(Encoding.ASCII.GetString(buffer, 0, read));
                }
                return received.ToString();
            }
        }

        [Fact]
        public void ChannelEventsComeFromTheServersInfoChannel()
        {
            new System.Threading.Thread(() => ServeFrames(Tests.CameraKit.CameraKitHost.H264("320x240"), new System.Collections.Concurrent.ConcurrentQueue<Guid>())) { IsBackground = true }.Start();
            _gateway = StartGateway();
            Assert.True(WaitForPort());
            // The server's events of the channel, as the gateway's info channel (subscribed to the channel) receives them.
            var raw = ReadStreamUntil("/cameraevents?channelid=" + _camera + "&login=operator&password=hash1", "Content-Type: event, ");
            Assert.Contains("--myboundary\r\nContent-Type: event, \r\n", raw);
            // The info channel sends from its start: the subscription may land after the first event.
            for (var i = 0; i < 100 && _subscriptions.IsEmpty; i++)
                System.Threading.Thread.Sleep(100);
            var subscription = _subscriptions.First().ChannelEventSubscriptions.Single();
            Assert.Equal(_camera, subscription.ChannelId);
            Assert.Equal(Gardalor.RealTimeFrameProviding.ChannelEventTypes.All, subscription.ChannelEventTypes);
            // The events stream: the channel's recording state with the first event (nothing reports recording: off).
            var events = ReadStreamUntil("/events?channelid=" + _camera + "&login=operator&password=hash1", "</ArchiveRecChangedEvent>");
            Assert.Contains("Content-Type: text/xml", events);
            Assert.Contains("<ArchiveRecState>Off</ArchiveRecState>", events);
        }

        [Fact]
        public void ConfigPushReloadsTheConfigAndThePolicyFileIsServed()
        {
            _gateway = StartGateway();
            Assert.True(WaitForPort());
            string answer;

            // The server saves a new config and tells the gateway (typed request, no sign-in needed).
            SaveConfig(withNewCamera: true);
            var push = Gardalor.Util.SerializationHelper.Serialize(new gw036::Gardalor.ClientServer.GatewayApplyCommonConfigRequest());
            Assert.Equal(HttpStatusCode.OK, Send("POST", "/GatewayApplyCommonConfigRequest", push, out answer));
            var body = Encoding.UTF8.GetBytes("[\"" + _newCamera + "\"]");
            Assert.Equal(HttpStatusCode.OK, Send("POST", "/channelstatus?login=operator&password=hash1", body, out answer));
            Assert.True((bool)JObject.Parse(answer)["Statuses"][0]["IsExist"]);

            // Flash and Silverlight clients fetch the policy before signing in.
            Assert.Equal(HttpStatusCode.OK, Send("GET", "/crossdomain.xml", null, out answer));
            Assert.Contains("<allow-access-from domain=\"*\"", answer);
        }

        public void Dispose()
        {
            if (_gateway != null)
            {
                if (!_gateway.HasExited)
                    _gateway.Kill();
                _gateway.WaitForExit(10000);
                _gateway.Dispose();
            }
            _mainServer.Stop();
            try
            {
                Directory.Delete(_data, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
