extern alias rp055;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;
using Xunit;

namespace Tests.PushChannel
{
    public class PushChannelTests
    {
        /// <summary>
        /// On the running server (-instance 212): the settings turn the push agent on towards a loopback push
        /// server (this test), the stand-in camera's MJPEG channel is pushed to the cloud. The server's agent for the
        /// channel links to it (channel id, ack, awaiting command), sends its credentials when asked ("auth"); asked to
        /// connect ("cnct" with a request id) it opens a second link for that request (awaiting streams) and streams the
        /// channel's frames on it: the first is the camera's JPEG under the channel's id.
        /// </summary>
        [Fact]
        public void TheRunningServerStreamsAPushedChannelToThePushServerWhenAsked()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using (var camera = new StandInCamera(null, CameraKitHost.Mjpeg(), "admin", "secret"))
                {
                    var channel = CameraKitHost.MjpegChannel(camera);
                    channel.PushToCloud = true;
                    Action<string> prepare = app =>
                    {
                        RunningServer.WithPlugins(new string[0], channel)(app);
                        var settings = Gardalor.Config.ServerSettings.GetDefaultServerSettings(Environment.ProcessorCount);
                        settings.IsPortOpeningEnable = false;
                        settings.PushAgentEnabled = true;
                        settings.PushServerAddress = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
                        settings.PushServerLogin = "pusher";
                        settings.PushServerPassword = "secret";
                        using (var stream = File.Create(Path.Combine(app, "Config", "ServerSettings.xml")))
                            new System.Xml.Serialization.XmlSerializer(typeof(Gardalor.Config.ServerSettings)).Serialize(stream, settings);
                    };
                    using (var server = new RunningServer(null, 212, prepare))
                    using (var agent = Accept(listener, server))
                    {
                        var link = agent.GetStream();
                        Assert.Equal(channel.Id.ToString(), Read(link, 0));
                        Write(link, 0, "ok");
                        Assert.Equal("AwaitingCommand", Read(link, 0));
                        Write(link, 0, "auth");
                        Assert.Contains("\"login\":\"pusher\"", Read(link, 1));
                        Write(link, 0, "ok");
                        // The agent links from the config before the channels start; asked to connect to a channel not
                        // running yet, it fails and links again 5 s later.
                        Assert.True(server.WaitForLog("Channel " + channel.Name + " (" + channel.Id + ") started.", 60), server.Log);
                        var request = Guid.NewGuid();
                        Write(link, 0, "cnct");
                        Write(link, 1, "{\"Id\":\"" + request + "\"}");

                        using (var streamer = Accept(listener, server))
                        {
                            var frames = streamer.GetStream();
                            Assert.Equal(channel.Id.ToString(), Read(frames, 0));
                            Write(frames, 0, "ok");
                            Assert.Equal("AwaitingStreams", Read(frames, 0));
                            Assert.Equal(request.ToString(), Read(frames, 0));
                            var frame = rp055::RequestProcessors.FrameWrapperSerializer.Deserialize(Encoding.GetEncoding(28591).GetBytes(Read(frames, 2)));
                            Assert.Equal(channel.Id, frame.Item1);
                            Assert.Equal(Gardalor.FrameEncodingFormats.MJPEG, frame.Item2.EncodingFormat);
                            Assert.Equal(new byte[] { 0xFF, 0xD8 }, frame.Item2.UndecodedRefData.GetPixels().Take(2));
                        }
                    }
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        private static TcpClient Accept(TcpListener listener, RunningServer server)
        {
            var accept = listener.AcceptTcpClientAsync();
            Assert.True(accept.Wait(60000), server.Log);
            accept.Result.ReceiveTimeout = 30000;
            return accept.Result;
        }

        /// <summary>A push message ([kind][4-byte big-endian length][payload]) of the kind; its payload as Latin-1 text.</summary>
        private static string Read(Stream link, byte kind)
        {
            var reader = new BinaryReader(link);
            Assert.Equal(kind, reader.ReadByte());
            var length = IPAddress.NetworkToHostOrder(reader.ReadInt32());
            return Encoding.GetEncoding(28591).GetString(reader.ReadBytes(length));
        }

        private static void Write(Stream link, byte kind, string text)
        {
            var payload = Encoding.UTF8.GetBytes(text);
            link.Write(new[] { kind, (byte)(payload.Length >> 24), (byte)(payload.Length >> 16), (byte)(payload.Length >> 8), (byte)payload.Length }, 0, 5);
            link.Write(payload, 0, payload.Length);
        }
    }
}
