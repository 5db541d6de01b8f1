using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using IpCamera;
using Tests.CameraKit;
using Xunit;

namespace Tests.RtspServer
{
    [Collection("Licensing")]
    public class RtspServerTests
    {
        private const string Groups = "<UserGroups><UserGroup><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></UserGroup></UserGroups>";
        private const string Users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></Group><PassHash>pw</PassHash></User></Users>";

        private static int FreePort()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>One RTSP request on a new connection and the server's answer (its first read).</summary>
        private static string Rtsp(int port, string request)
        {
            using (var client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 20000 })
            {
                var bytes = Encoding.ASCII.GetBytes(request);
                client.GetStream().Write(bytes, 0, bytes.Length);
                var answer = new byte[8192];
                var count = client.GetStream().Read(answer, 0, answer.Length);
                return Encoding.ASCII.GetString(answer, 0, count);
            }
        }

        /// <summary>
        /// On the running server (-instance 117): the server settings enable its RTSP server, MJPEG
        /// included, on a port, the config has two channels of the stand-in camera: H.264 over RTSP and ffmpeg's
        /// MJPEG over HTTP (4:2:0, ffmpeg's own Huffman tables: RTP/JPEG carries none, so the server sends such
        /// pictures recompressed with the standard ones). ffprobe plays rtsp://server/rtsp?channelid=.. over
        /// interleaved TCP (OPTIONS, DESCRIBE with the SDP of the channel's SPS/PPS, SETUP, PLAY) and reads each
        /// camera's pictures, the MJPEG ones as RTP/JPEG without an error (ffmpeg's JPEGs share one
        /// quantization table, which goes out as the luma and the chroma table); a DESCRIBE without credentials
        /// gets 401, one for an unknown channel 400, a PLAY before any SETUP 400. The RTSP server has no licence
        /// check: it answers on the keyless server.
        /// </summary>
        [Fact]
        public void TheRunningServerStreamsAChannelsLiveVideoOverRtsp()
        {
            var rtspPort = FreePort();
            using (var camera = new StandInCamera(CameraKitHost.H264("320x240"), CameraKitHost.MakeVideo("-c:v mjpeg -pix_fmt yuvj420p", "mjpeg", 20, "320x240"), "admin", "secret"))
            {
                var channel = CameraKitHost.RtspChannel(camera);
                var mjpeg = CameraKitHost.MjpegChannel(camera);
                Action<string> prepare = app =>
                {
                    Tests.NetworkServer.RunningServer.WithPlugins(new string[0], channel, mjpeg)(app);
                    var settings = Gardalor.Config.ServerSettings.GetDefaultServerSettings(Environment.ProcessorCount);
                    settings.IsPortOpeningEnable = false;
                    settings.RtspServerSettings = new ServerCore.RtspServerSettings { IsEnabled = true, IsMjpegEnabled = true, Port = rtspPort };
                    using (var stream = File.Create(Path.Combine(app, "Config", "ServerSettings.xml")))
                        new System.Xml.Serialization.XmlSerializer(typeof(Gardalor.Config.ServerSettings)).Serialize(stream, settings);
                };
                using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users).Replace("<UserGroups />", Groups), 117, prepare))
                {
                    Assert.True(server.WaitForLog("RTSP server on port " + rtspPort, 30) && server.WaitForLog("Started TcpListener", 10), server.Log);
                    var url = "rtsp://127.0.0.1:" + rtspPort + "/rtsp?channelid=";
                    var unsigned = Rtsp(rtspPort, "DESCRIBE " + url + channel.Id + " RTSP/1.0\r\nCSeq: 2\r\n\r\n");
                    Assert.True(unsigned.StartsWith("RTSP/1.0 401 Unauthorized\r\nCSeq: 2\r\n"), unsigned + server.Log);
                    var unknown = Rtsp(rtspPort, "DESCRIBE " + url + Guid.NewGuid() + "&login=op&password=pw RTSP/1.0\r\nCSeq: 2\r\n\r\n");
                    Assert.True(unknown.StartsWith("RTSP/1.0 400 Bad Request\r\nCSeq: 2\r\n"), unknown + server.Log);
                    var unset = Rtsp(rtspPort, "PLAY " + url + channel.Id + "&login=op&password=pw RTSP/1.0\r\nCSeq: 2\r\nSession: 1\r\n\r\n");
                    Assert.True(unset.StartsWith("RTSP/1.0 400 Bad Request\r\nCSeq: 2\r\n"), unset + server.Log);

                    foreach (var read in new[] { Tuple.Create(channel, "h264"), Tuple.Create(mjpeg, "mjpeg") })
                    {
                        Assert.True(server.WaitForLog(read.Item1.Id + "): first frame archived", 30), server.Log);   // a live request made before the channel's first frame stays unanswered
                        var info = new ProcessStartInfo("ffprobe", "-v error -rtsp_transport tcp -select_streams v:0 -count_frames -read_intervals %+#20 " +
                            "-show_entries stream=codec_name,width,height,nb_read_frames -of csv=p=0 \"" + url + read.Item1.Id + "&login=op&password=pw\"")
                        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                        using (var ffprobe = Process.Start(info))
                        {
                            var output = ffprobe.StandardOutput.ReadToEndAsync();
                            var errors = ffprobe.StandardError.ReadToEndAsync();
                            if (!ffprobe.WaitForExit(60000))
                                ffprobe.Kill();
                            var fields = output.Result.Trim().Split(',');
                            Assert.True(fields.Length == 4, output.Result + errors.Result + server.Log);
                            Assert.Equal(new[] { read.Item2, "320", "240" }, new[] { fields[0], fields[1], fields[2] });
                            Assert.True(int.Parse(fields[3]) >= 5 && errors.Result == "", output.Result + errors.Result);
                        }
                    }
                }
            }
        }
    }
}
