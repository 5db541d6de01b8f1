using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.Frames;
using Gardalor.Frames.Video;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using IpCamera;
using Mp4Boxes;
using Xunit;

namespace Tests.CameraKit
{
    public class CameraKitTests
    {
        public CameraKitTests()
        {
            CameraKitHost.EnsurePlugin();
        }

        /// <summary>Starts one stream of a channel and collects what it sends until the condition holds.</summary>
        private static List<object> RunChannel(ConnectionParameters camera, ChannelStreamTypes kind, Type driver, Func<List<object>, bool> enough, string options = null, VideoStreamFormats format = VideoStreamFormats.NotSelected)
        {
            SubStreamParameters subStream = new SubStreamParameters(StreamTypes.Main) { AdditionalParams = options, StreamFormat = format };
            StreamingChannel channel = new StreamingChannel(camera, new[] { subStream });
            channel.ChannelTypeMap[kind] = driver;
            List<object> received = new List<object>();
            channel.AddFrameReceived((sender, e) => { lock (received) { received.Add(e.GetFrame()); } });
            channel.AddStatusChanged((sender, e) => { lock (received) { received.Add(e.Content); } });
            channel.EnsureStream(kind);
            try
            {
                DateTime end = DateTime.UtcNow.AddSeconds(20);
                while (DateTime.UtcNow < end)
                {
                    lock (received)
                    {
                        if (enough(received))
                        {
                            return received.ToList();
                        }
                    }

                    Thread.Sleep(100);
                }

                lock (received)
                {
                    return received.ToList();
                }
            }
            finally
            {
                channel.StopAllStreams();
            }
        }

        [Fact]
        public void RtspCameraDeliversDepacketisedH264Pictures()
        {
            byte[] video = CameraKitHost.H264("640x480");
            byte[] keyUnit = StandInCamera.SplitAnnexB(video).First(u => (u[0] & 0x1F) == 5);
            Assert.True(keyUnit.Length > 1400, "the key picture is sent in FU-A fragments");
            using (StandInCamera camera = new StandInCamera(video, null, "admin", "secret"))
            {
                ConnectionParameters connection = CameraKitHost.Camera("127.0.0.1:" + camera.RtspPort, "admin", "secret");
                List<object> got = RunChannel(connection, ChannelStreamTypes.MainVideo, typeof(GenericRtspCamera),
                    r => r.OfType<RawH264Frame>().Count() >= 3, "mediapath=\"/live\"", VideoStreamFormats.H264);

                byte[][] pictures = got.OfType<RawH264Frame>()
                    .Select(f => f.UndecodedRefData.GetArray().Skip(f.UndecodedRefData.GetOffset()).Take(f.UndecodedRefData.GetLength()).ToArray()).ToArray();
                Assert.True(pictures.Length >= 3, "H.264 pictures received: " + pictures.Length);
                Assert.All(pictures, p => Assert.Equal(new byte[] { 0, 0, 0, 1 }, p.Take(4).ToArray()));
                Assert.Contains(pictures, p => StandInCamera.SplitAnnexB(p).Any(u => u.SequenceEqual(keyUnit)));
                Assert.Contains("DESCRIBE", camera.RtspMethods);
            }
        }

        [Fact]
        public void RtspCameraWithWrongPasswordReportsFailedAuthorisation()
        {
            using (StandInCamera camera = new StandInCamera(CameraKitHost.H264(), null, "admin", "secret"))
            {
                ConnectionParameters connection = CameraKitHost.Camera("127.0.0.1:" + camera.RtspPort + "/live", "admin", "wrong");
                List<object> got = RunChannel(connection, ChannelStreamTypes.MainVideo, typeof(GenericRtspCamera),
                    r => r.OfType<AuthorizationFailedPayload>().Any(), null, VideoStreamFormats.H264);

                Assert.Contains(got, r => r is AuthorizationFailedPayload);
                Assert.DoesNotContain(got, r => r is RawH264Frame);
                Assert.DoesNotContain("PLAY", camera.RtspMethods);
            }
        }

        [Fact]
        public void HttpCameraDeliversMjpegPictures()
        {
            using (StandInCamera camera = new StandInCamera(null, CameraKitHost.Mjpeg(), "admin", "secret"))
            {
                // the first request goes without credentials; the camera's 401 makes the kit send them
                ConnectionParameters connection = CameraKitHost.Camera("127.0.0.1:" + camera.HttpPort, "admin", "secret");
                List<object> got = RunChannel(connection, ChannelStreamTypes.MainVideo, typeof(GenericMjpegCamera),
                    r => r.OfType<RawMJPEGFrame>().Count() >= 2);

                RawMJPEGFrame[] frames = got.OfType<RawMJPEGFrame>().ToArray();
                Assert.True(frames.Length >= 2, "MJPEG pictures received: " + frames.Length);
                byte[] picture = frames[0].UndecodedRefData.GetArray().Skip(frames[0].UndecodedRefData.GetOffset()).Take(frames[0].UndecodedRefData.GetLength()).ToArray();
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, picture.Take(2).ToArray());
                Assert.Equal(new byte[] { 0xFF, 0xD9 }, picture.Skip(picture.Length - 2).ToArray());
            }

            // a quoted boundary splits the pictures too
            byte[] part = System.Text.Encoding.ASCII.GetBytes("--frame\r\nContent-Type: image/jpeg\r\nContent-Length: 2\r\n\r\nab\r\n");
            MultipartHttpPayloadParser parser = new MultipartHttpPayloadParser();
            parser.Parse(new SerializableParserParameters(new MemoryStream(part.Concat(part).ToArray()), new Dictionary<string, string> { { "content-type", "multipart/x-mixed-replace; boundary=\"frame\"" } }));
            ByteBuffer first = parser.ReadFrame(CancellationToken.None);
            Assert.Equal("ab", System.Text.Encoding.ASCII.GetString(first.GetArray(), first.GetOffset(), first.GetCount()));
        }

        [Fact]
        public void PtzMovesAndGoesToNamedPositions()
        {
            using (StandInCamera camera = new StandInCamera(null, null))
            {
                camera.Presets[3] = "Gate";
                camera.Presets[7] = "Door";
                IPtzExtended ptz = new GenericCgiPtz(CameraKitHost.Camera("127.0.0.1:" + camera.HttpPort, ptz: true));
                ptz.Initialize();

                Assert.Equal(new[] { "Gate", "Door" }, ptz.GetPresets());
                ptz.GoToPreset(1);
                ptz.Move(1, 0);
                ptz.Stop();

                Assert.Contains("gotopreset=7", camera.PtzCalls);
                Assert.Contains(camera.PtzCalls, c => c.StartsWith("move=MoveRight", StringComparison.Ordinal));
                Assert.Contains("move=StopMove", camera.PtzCalls);
            }
        }

        [Fact]
        public void CgiKeyValueAnswerIsReadWithTheCamerasCredentialsAndAWrongPasswordIsReported()
        {
            using (StandInCamera camera = new StandInCamera(null, null, "admin", "secret"))
            {
                camera.Presets[3] = "Gate";
                camera.Presets[7] = "Door";
                string uri = "http://127.0.0.1:" + camera.HttpPort + "/cgi-bin/ptz.cgi?query=presetlist";

                Dictionary<string, string> map = HttpRequestUtils.GetKeyValueMap(new NetworkCredential("admin", "secret"), uri);
                Assert.Equal(new Dictionary<string, string> { { "3", "Gate" }, { "7", "Door" } }, map);
                bool? cookies = null; // a 200 answer gives its lines, not cookies
                Assert.Equal(map, HttpRequestUtils.GetKeyValueMapOrCookies(new NetworkCredential("admin", "secret"), uri, ref cookies));
                // a wrong password: the camera answers 401, the helper reports wrong credentials; a page it lacks gives an empty map
                Assert.Throws<Gardalor.IpDevices.Exceptions.UnauthorizedException>(() => HttpRequestUtils.GetKeyValueMap(new NetworkCredential("admin", "wrong"), uri));
                Assert.Empty(HttpRequestUtils.GetKeyValueMap(new NetworkCredential("admin", "secret"), uri.Replace("ptz.cgi", "none.cgi")));
            }
        }

        [Fact]
        public void ModbusInputsRaiseAlarmsAndOutputsAreSet()
        {
            using (StandInCamera camera = new StandInCamera(null, null))
            {
                Dictionary<int, ExternalNetworkPortInfo> ports = new Dictionary<int, ExternalNetworkPortInfo> { { 502, new ExternalNetworkPortInfo(camera.ModbusPort, true) } };
                ConnectionParameters connection = CameraKitHost.Camera("127.0.0.1", io: true, ports: ports);
                camera.DiscreteInputs[2] = true;
                List<object> got = RunChannel(connection, ChannelStreamTypes.IO, typeof(ModbusAlarmStream),
                    r => r.OfType<IoStreamInfo>().Any(i => i.Input == 3));

                IoStreamInfo alarm = got.OfType<IoStreamInfo>().First(i => i.Input == 3);
                Assert.Equal(1, alarm.State);

                ModbusClient client = new ModbusClient(connection, new ModbusParameters(), new RtspTcpClientFactory(), new BufferPool());
                client.Connect();
                CameraDeviceContract outputs = new ModbusAlarmSource(client, connection, new ModbusParameters());
                outputs.SetOutput(4, 1);
                Assert.True(camera.Coils[4]);
                Assert.Equal(1, outputs.GetOutputs().First(o => o.Index == 4).Value);
                client.Dispose();
            }
        }

        [Fact]
        public void Mp4BoxesAreReadAndWritten()
        {
            BoxStream data = new BoxStream(CameraKitHost.Mp4());
            BoxParser file = new BoxParser(data);
            Mp4Boxes.SampleDescriptionBox moov = file.GetFileBox().GetMoovBox();
            ContainerBox02 track = Assert.Single(moov.GetTrackBoxes());
            Assert.Equal(160u, track.GetChildren().OfType<LeafBox04>().Single().GetWidth());
            ContainerBox15 sampleTable = track.FindChild<ContainerBox15>("mdia/minf/stbl");
            SampleSizeBox sizes = sampleTable.GetChild<SampleSizeBox>(BoxTypes.StszType);
            Assert.Equal(10u, sizes.GetSampleCount());

            SampleInfo third = new Mp4Track(sampleTable, data).GetSampleInfo(2);
            uint timescale = track.FindChild<MediaHeaderBox>("mdia/mdhd").GetTimescale();
            Assert.Equal(sizes.GetSampleSize(3), (uint)third.GetSize());
            Assert.Equal(2ul * timescale / 10, third.Dts());
            byte[] sample = third.ReadData();
            Assert.InRange((sample[0] << 24) | (sample[1] << 16) | (sample[2] << 8) | sample[3], 1, sample.Length - 4);

            MemoryStream written = new MemoryStream();
            new TrackExtendsBox(1, 1, 512, 0, 0x10000).Save(new BoxStream(written));
            TrackExtendsBox read = (TrackExtendsBox)new BoxParser().ReadBox(new BoxStream(written.ToArray()));
            Assert.Equal(32, written.Length);
            Assert.Equal(512u, read.DefaultSampleDuration());
            Assert.Equal(0x10000u, read.DefaultSampleFlags());
            // text boxes read from a file are written back as they were
            foreach (byte[] box in new[] { new byte[] { 0, 0, 0, 14, (byte)'u', (byte)'r', (byte)'l', (byte)' ', 0, 0, 0, 0, (byte)'a', 0 }, new byte[] { 0, 0, 0, 10, (byte)'8', (byte)'i', (byte)'d', (byte)' ', (byte)'a', 0 } })
            {
                MemoryStream copy = new MemoryStream();
                new BoxParser().ReadBox(new BoxStream(box)).Save(new BoxStream(copy));
                Assert.Equal(box, copy.ToArray());
            }

            Exception tooSmall = Assert.Throws<Exception>(() => new BoxParser().ReadBox(new BoxStream(new byte[] { 0, 0, 0, 4, (byte)'f', (byte)'r', (byte)'e', (byte)'e' })));
            Assert.Equal("INVALID_FORMAT", tooSmall.Message);
        }

        [Fact]
        public void Mp4SampleOffsetBeyondTwoGigabytesIsKept()
        {
            byte[] mp4 = CameraKitHost.Mp4();
            Func<long> thirdOffset = () => new Mp4Track(Assert.Single(new BoxParser(new BoxStream(mp4)).GetFileBox().GetMoovBox().GetTrackBoxes())
                .FindChild<ContainerBox15>("mdia/minf/stbl"), new BoxStream(mp4)).GetSampleInfo(2).GetOffset();
            long offset = thirdOffset();
            // the chunk offsets of a file past 2 GB: each stco entry moved up by 2^31
            int stco = Enumerable.Range(0, mp4.Length - 4).First(i => mp4[i] == 's' && mp4[i + 1] == 't' && mp4[i + 2] == 'c' && mp4[i + 3] == 'o');
            int count = (mp4[stco + 8] << 24) | (mp4[stco + 9] << 16) | (mp4[stco + 10] << 8) | mp4[stco + 11];
            for (int i = 0; i < count; i++)
            {
                mp4[stco + 12 + i * 4] |= 0x80;
            }

            Assert.Equal(offset + 0x80000000L, thirdOffset());
        }

        [Fact]
        public void HttpClientSendsItsBodyWithPutAndPost()
        {
            foreach (HttpRequestType method in new[] { HttpRequestType.Put, HttpRequestType.Post })
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                string request = "";
                Thread server = new Thread(() =>
                {
                    using (TcpClient camera = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = camera.GetStream();
                        byte[] buffer = new byte[4096];
                        int read = 1;
                        while (read > 0 && (!request.Contains("\r\n\r\n") || request.Length < request.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4
                            + int.Parse("0" + System.Text.RegularExpressions.Regex.Match(request, "Content-Length: (\\d+)").Groups[1].Value)))
                        {
                            read = stream.Read(buffer, 0, buffer.Length);
                            request += System.Text.Encoding.ASCII.GetString(buffer, 0, read);
                        }

                        byte[] answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                        stream.Write(answer, 0, answer.Length);
                    }
                });
                server.Start();
                DeviceHttpClient client = new DeviceHttpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "/cgi-bin/set", new NetworkCredential(), false,
                    new HttpRequestSettings { Method = method, Body = "name=cam" });
                client.Authenticate();
                client.CloseResponse();
                Assert.True(server.Join(10000));
                listener.Stop();

                // the body goes out as the request's body, not as a header
                Assert.EndsWith("\r\n\r\nname=cam", request);
                Assert.DoesNotContain("Cookie", request);
            }
        }

        [Fact]
        public void RegexVerifierRatesADeviceMatchingItsPatternNoLowerThanOneMatchingNothing()
        {
            RegexLengthVerifier verifier = new RegexLengthVerifier(new System.Text.RegularExpressions.Regex("^IPC-"), new System.Text.RegularExpressions.Regex("^Acme$"));
            Assert.Equal(Mp4Boxes.VerificationType.WeakCheckPossible, verifier.IdentifyDevice(new IDiscoveryResponse { Mfr = "Other", Model = "NVR" }));
            Assert.Equal(Mp4Boxes.VerificationType.WeakCheckPossible, verifier.IdentifyDevice(new IDiscoveryResponse { Mfr = "Other", Model = "IPC-1" }));
            Assert.Equal(Mp4Boxes.VerificationType.StrongCheckPossible, verifier.IdentifyDevice(new IDiscoveryResponse { Mfr = "Acme", Model = "IPC-1" }));
        }

        [Fact]
        public void MediaHeaderBoxKeepsModificationTimeAndDurationApart()
        {
            // version 0: created 1, modified 2, timescale 1000, duration 5000, language "und"
            byte[] box = { 0, 0, 0, 32, (byte)'m', (byte)'d', (byte)'h', (byte)'d', 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 2, 0, 0, 0x03, 0xE8, 0, 0, 0x13, 0x88, 0x55, 0xC4, 0, 0 };
            MediaHeaderBox header = (MediaHeaderBox)new BoxParser().ReadBox(new BoxStream(box));
            Assert.Equal(2ul, header.GetModificationTime());
            Assert.Equal(5000ul, header.GetDuration());
            Assert.Equal(1000u, header.GetTimescale());
            MemoryStream copy = new MemoryStream();
            header.Save(new BoxStream(copy));
            Assert.Equal(box, copy.ToArray());
        }

        [Fact]
        public void HevcPictureParameterSetFlagsAreReadInBitstreamOrder()
        {
            System.Reflection.Assembly kit = typeof(MediaHeaderBox).Assembly;
            // PPS 0 of SPS 0: dependent slice segments enabled, no output flag, no extra slice header bits
            byte[] ppsUnit = { 0x44, 0x01, 0xE0, 0x80, 0, 0 };
            object pps = kit.GetType("Mp4Boxes.PictureParameterSetReader").GetMethod("ParsePictureParameterSet").Invoke(null, new object[] { ppsUnit, 0, ppsUnit.Length });
            Assert.Equal(true, pps.GetType().GetMethod("GetDependentSliceSegmentsEnabled").Invoke(pps, null));
            Assert.Equal(false, pps.GetType().GetMethod("GetOutputFlagPresent").Invoke(pps, null));

            // a later, independent P slice of a picture of 4 CTBs: its dependent-slice bit comes before the address
            Type map = typeof(Dictionary<,>).MakeGenericType(typeof(int), kit.GetType("Mp4Boxes.BufferedNalUnit"));
            object ppsMap = Activator.CreateInstance(map), spsMap = Activator.CreateInstance(map);
            object sps = Activator.CreateInstance(kit.GetType("Mp4Boxes.HevcSequenceParameterSet"), new byte[2], 0, 2);
            sps.GetType().GetProperty("PicSizeInCtbs").SetValue(sps, 4L);
            map.GetMethod("Add").Invoke(ppsMap, new[] { 0, pps });
            map.GetMethod("Add").Invoke(spsMap, new[] { 0, sps });
            byte[] slice = { 0x02, 0x01, 0x4A, 0x80, 0, 0 };
            object header = kit.GetType("Mp4Boxes.SliceHeaderParser").GetMethod("ParseSliceHeader").Invoke(null, new[] { slice, 0, slice.Length, ppsMap, spsMap, new ErrorReporter(1000, false) });
            Assert.Equal(Basic.Parsing.ContentLevel.HEVC.HevcSliceType.PredictedSlice, header.GetType().GetMethod("GetSliceType").Invoke(header, null));
        }

        [Fact]
        public void CameraArchiveFileIsDownloadedAndReadFrameByFrame()
        {
            using (StandInCamera camera = new StandInCamera(null, null))
            {
                camera.ArchiveFiles["clip.mp4"] = CameraKitHost.Mp4();
                ConnectionParameters connection = CameraKitHost.Camera("127.0.0.1:" + camera.HttpPort);
                byte[] file = CgiRequests.GetBytesByUrl(CgiExecutorHolder.GetDefault(), connection, "/archive/clip.mp4");

                FrameSequenceReader reader = FrameReaderFactory.CreateFromSource(new ByteBuffer(file));
                List<TimedPacket> frames = new List<TimedPacket>();
                while (reader.TryReadFrame(out TimedPacket packet) != Basic.Parsing.ContentLevel.ReadFrameStatus.EndOfFile)
                {
                    frames.Add(new TimedPacket { Packet = packet.Packet.TakeRange(0, packet.Packet.GetCount()), Timestamp = packet.Timestamp });
                }

                Assert.Equal(10, frames.Count);
                Assert.Equal(TimeSpan.FromSeconds(0.9), frames[9].Timestamp);
                Assert.Equal(new byte[] { 0, 0, 0, 1 }, frames[0].Packet.GetArray().Take(4).ToArray());
                Assert.Equal(7, frames[0].Packet.GetArray()[4] & 0x1F); // the first sample is a sync sample: the SPS leads it
            }
        }

        [Fact]
        public void UpnpDiscoveryFindsTheCamera()
        {
            using (StandInCamera camera = new StandInCamera(null, null))
            {
                camera.StartSsdp();
                ConcurrentBag<IDiscoveryResponse> found = new ConcurrentBag<IDiscoveryResponse>();
                CredentialedDiscoverer discovery = new CredentialedDiscoverer(new UpnpFinder());
                discovery.DeviceFound += (sender, e) => found.Add(e.Response);
                discovery.Start();
                discovery.Stop();

                IDiscoveryResponse device = Assert.Single(found, d => d.Mfr == "StandIn");
                Assert.Equal("IPC-1", device.Model);
                Assert.Equal("127.0.0.1", device.NetAddress);
                Assert.Equal("Stand-in camera", device.Параметры["FriendlyName"]);
            }
        }

        [Fact]
        public void TcpSenderStreamsBytesOut()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            byte[] payload = { 1, 2, 3, 4, 5 };
            Thread sender = new Thread(() => TcpMessageSender.Send(new ByteBuffer(payload, 1, 3), "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, false, false));
            sender.Start();
            using (TcpClient client = listener.AcceptTcpClient())
            {
                byte[] got = new byte[3];
                int read = 0;
                while (read < 3)
                {
                    read += client.GetStream().Read(got, read, 3 - read);
                }

                Assert.Equal(new byte[] { 2, 3, 4 }, got);
            }

            sender.Join();
            listener.Stop();
        }
    }
}
