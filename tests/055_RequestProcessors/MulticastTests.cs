extern alias rp055;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;
using Xunit;
using sc = rp055::ServerCore;

namespace Tests.Multicast
{
    public class MulticastTests
    {
        private const string Users = "<Users><User><Name>operator</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Operators</Name></Group><PassHash>secret</PassHash></User></Users>";

        /// <summary>
        /// On the running server (-instance 150): the settings allow multicast on a port, the stand-in camera's
        /// MJPEG channel has multicast on to a 239.x group. A client's keep-alive request (over the request port) makes
        /// the server send the channel's frames to the group from its network interface (eth0 here: lo has no multicast);
        /// a receiver joined there puts a frame's datagrams together (20-byte headers) and finds the camera's JPEG;
        /// the client's exit request stops the sending.
        /// </summary>
        [Fact]
        public void TheRunningServerMulticastsAKeptChannelToItsGroupUntilTheClientExits()
        {
            var local = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up && x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(x => x.GetIPProperties().UnicastAddresses).Select(x => x.Address).First(x => x.AddressFamily == AddressFamily.InterNetwork);
            var group = IPAddress.Parse("239.255.42.150");
            using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            using (var camera = new StandInCamera(null, CameraKitHost.Mjpeg(), "admin", "secret"))
            {
                var port = ((IPEndPoint)receiver.Client.LocalEndPoint).Port;
                receiver.JoinMulticastGroup(group, local);
                var channel = CameraKitHost.MjpegChannel(camera);
                channel.MulticastEnabled = true;
                channel.MulticastGroup = group.ToString();
                Action<string> prepare = app =>
                {
                    RunningServer.WithPlugins(new string[0], channel)(app);
                    var settings = Gardalor.Config.ServerSettings.GetDefaultServerSettings(Environment.ProcessorCount);
                    settings.IsPortOpeningEnable = false;
                    settings.MulticastAllowed = true;
                    settings.MulticastPort = port;
                    using (var stream = File.Create(Path.Combine(app, "Config", "ServerSettings.xml")))
                        new System.Xml.Serialization.XmlSerializer(typeof(Gardalor.Config.ServerSettings)).Serialize(stream, settings);
                };
                using (var server = new RunningServer(config => config.Replace("<Users />", Users), 150, prepare))
                {
                    var client = Guid.NewGuid();
                    var auth = new Gardalor.AuthInfo { UserName = "operator", Password = "secret" };
                    byte[] frame = null;
                    for (int tries = 0; tries < 20 && frame == null; tries++)
                    {
                        Assert.Empty(server.Ask(new sc.KeepAliveMulticastRequest { ChannelId = channel.Id, StreamType = Gardalor.StreamTypes.Main, ClientId = client, AuthInfo = auth }));
                        frame = ReceiveFrame(receiver);
                    }
                    Assert.True(frame != null, server.Log);
                    var reader = new BinaryReader(new MemoryStream(frame));
                    Assert.Equal((int)Gardalor.FrameEncodingFormats.MJPEG, reader.ReadInt32());
                    reader.ReadInt32();
                    reader.ReadInt64();
                    var jpeg = reader.ReadBytes(reader.ReadInt32());
                    Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));

                    Assert.Empty(server.Ask(new sc.ExitMulticastRequest { ChannelId = channel.Id, StreamType = Gardalor.StreamTypes.Main, ClientId = client, AuthInfo = auth }));
                    System.Threading.Thread.Sleep(2000);
                    while (receiver.Available > 0)
                        receiver.Receive(ref Any);
                    Assert.Null(ReceiveFrame(receiver));
                }
            }
        }

        private static IPEndPoint Any = new IPEndPoint(IPAddress.Any, 0);

        /// <summary>The first whole frame the group's datagrams carry (header: sequence, chunk count, chunk, frame length, chunk length), null on a timeout.</summary>
        private static byte[] ReceiveFrame(UdpClient receiver)
        {
            int sequence = 0, received = 0;
            byte[] frame = null;
            // Polled: under Mono a receive timeout restarts whenever the collector interrupts the waiting thread.
            while (receiver.Client.Poll(3000000, SelectMode.SelectRead))
            {
                var packet = receiver.Receive(ref Any);
                var header = Enumerable.Range(0, 5).Select(i => BitConverter.ToInt32(packet, i * 4)).ToArray();
                if (header[2] == 0)
                {
                    sequence = header[0];
                    received = 0;
                    frame = new byte[header[3]];
                }
                if (frame == null || header[0] != sequence)
                    continue;
                Array.Copy(packet, 20, frame, header[2] * 1380, header[4]);
                if (++received == header[1])
                    return frame;
            }
            return null;
        }
    }
}
