extern alias rp055;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using IpCamera;
using Tests.CameraKit;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.RequestAreas
{
    /// <summary>
    /// Behind the licence check the keyless running server answers with: sendsound
    /// and mobile push.
    /// </summary>
    [Collection("Licensing")]
    public class RequestAreaTests
    {
        private static string Post(sc.RequestProcessorBase processor, string path, byte[] body, User user)
        {
            var output = new MemoryStream();
            var request = new sc.ServerRequestInfo("POST", new Uri("http://127.0.0.1:8080/" + path), new NameValueCollection(),
                new MemoryStream(body), new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000));
            processor.Attach(request, new sc.ResponseWrapper(output), new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), user, user.GetAuthInfo());
            processor.Run();
            return Encoding.UTF8.GetString(output.ToArray());
        }

        /// <summary>A client's PCM reaches the stand-in camera's speaker as G.711 mu-law through the channel's camera service.</summary>
        [Fact]
        public void SendSoundPlaysTheClientsSoundOnTheCamerasSpeaker()
        {
            // The kit in the plug-ins folder, loaded by the server's loader: its device types (with the speaker's codec) reach the catalogue.
            Tests.PluginLoading.PluginFolder.Load(null, "056_Mp4Boxes");
            using (var camera = new StandInCamera(null, null, "admin", "secret"))
            {
                var config = CameraKitHost.MjpegChannel(camera, "Porch");
                var channel = new RealTimeCameraChannel(config) { CameraService = DeviceTypeRegistry.GetWrapper().CreateCameraService(config) };
                var channels = Answers.Of<IChannelsConfigReader>(m => m == "get_SecChannels" ? (object)new[] { config } : new global::ServerCore.ChannelFullConfig { ChDef = config });
                var user = new User { Name = "op", Group = new UserGroup { CanTransmitSound = true } };
                var authorizator = Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? user : (object)false);
                Func<sc.RequestProcessorBase> sendsound = () => new rp.SendSoundRequestProcessor(new sc.RequestContext2(authorizator, null), authorizator,
                    new sc.FrameDecodingService(), channels);
                sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetRealTimeCamera" ? channel : null));
                try
                {
                    // 100 ms of silence, then 100 ms of a loud square wave: 8 kHz 16-bit mono PCM as base64 text.
                    var pcm = new byte[3200];
                    for (int i = 800; i < 1600; i++)
                        BitConverter.GetBytes((short)(i % 16 < 8 ? 16000 : -16000)).CopyTo(pcm, i * 2);
                    var body = Encoding.ASCII.GetBytes(Convert.ToBase64String(pcm));
                    var clientId = Guid.NewGuid();
                    Post(sendsound(), "sendsound?channelid=" + config.Id + "&clientid=" + clientId, body, user);

                    var deadline = DateTime.UtcNow.AddSeconds(20);
                    while (camera.SoundReceived.Sum(p => p.Value.Length) < 1600 && DateTime.UtcNow < deadline)
                        Thread.Sleep(100);
                    List<KeyValuePair<string, byte[]>> posted;
                    lock (camera.SoundReceived)
                        posted = camera.SoundReceived.ToList();
                    var sound = posted.SelectMany(p => p.Value).ToArray();
                    Assert.Equal(1600, sound.Length);
                    Assert.All(posted, p => Assert.Equal("audio/basic", p.Key));
                    // mu-law: silence is 0xFF; +16000 is 0x90, -16000 is 0x10.
                    Assert.All(sound.Take(800), b => Assert.Equal(0xFF, b));
                    Assert.Equal(new byte[] { 0x90, 0x90, 0x90, 0x90, 0x90, 0x90, 0x90, 0x90, 0x10 }, sound.Skip(800).Take(9).ToArray());

                    // Refused: a group without the right to transmit sound, a request without its client id, an unknown channel.
                    user.Group.CanTransmitSound = false;
                    Assert.Contains("No rights to transmit sound", Post(sendsound(), "sendsound?channelid=" + config.Id + "&clientid=" + clientId, body, user));
                    user.Group.CanTransmitSound = true;
                    Assert.Contains("parameter clientid not defined", Post(sendsound(), "sendsound?channelid=" + config.Id, body, user));
                    channels = Answers.Of<IChannelsConfigReader>(m => null);
                    Assert.Contains("Channel is not found", Post(sendsound(), "sendsound?channelid=" + Guid.NewGuid() + "&clientid=" + clientId, body, user));
                    Assert.Equal(1600, camera.SoundReceived.Sum(p => p.Value.Length));
                }
                finally
                {
                    sc.ServerCoreAccessor.SetCore(null);
                    channel.Dispose();
                }
            }
        }
            /// <summary>
        /// The running server (-instance 114, no key): mobilepush (no licence needed) keeps a signed-in user's device
        /// subscription until it unsubscribes; sendsound is refused for the licence.
        /// </summary>
        [Fact]
        public void TheRunningServerKeepsPushSubscriptionsAndRefusesSoundForTheLicence()
        {
            const string users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name>" +
                                 "<CanTransmitSound>true</CanTransmitSound></Group><PassHash>pw</PassHash></User></Users>";
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users), 114))
            {
                // The registry keeps its devices machine-wide (010 PushSettingsStore): a new device, unsubscribed at the end.
                var id = Guid.NewGuid().ToString("N");
                var device = "/mobilepush?login=op&password=pw&token=t" + id + "&id=" + id + "&devicename=Phone&os=android&mode=";
                Assert.EndsWith("False", server.Http(device + "IsDeviceSubscribed"));
                Assert.EndsWith("True", server.Http(device + "SubscribeDevice"));
                Assert.EndsWith("True", server.Http(device + "IsDeviceSubscribed"));
                Assert.EndsWith("True", server.Http(device + "UnsubscribeDevice"));
                Assert.EndsWith("False", server.Http(device + "IsDeviceSubscribed"));
                Assert.StartsWith("HTTP/1.1 400", server.Http("/mobilepush?login=op&password=pw&mode=SubscribeDevice"));
                Assert.Contains("License error", server.Http("/sendsound?login=op&password=pw&channelid=" + Guid.NewGuid() + "&clientid=" + Guid.NewGuid()));
            }
        }

        /// <summary>
        /// The server's push sender: a message for a user goes to that user's device through the push service (a loopback
        /// stand-in), and on to the config's other server as its MobilePushRequest, signed in as the config's super user, past
        /// a server out of reach; a message for another user reaches no device; a server that is not active sends to no device.
        /// </summary>
        [Fact]
        public void MobilePushSendsToTheUsersDevicesAndOnToTheOtherServers()
        {
            var posted = new List<string>();
            var service = new HttpListener();
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            service.Prefixes.Add(address);
            service.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var exchange = service.GetContext();
                        using (var reader = new StreamReader(exchange.Request.InputStream))
                            lock (posted)
                                posted.Add(exchange.Request.Url.AbsolutePath + " " + reader.ReadToEnd());
                        var body = Encoding.UTF8.GetBytes("<InactiveDevices></InactiveDevices>");
                        exchange.Response.OutputStream.Write(body, 0, body.Length);
                        exchange.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            var forwarded = new List<object>();
            var other = new TcpListener(IPAddress.Loopback, 0);
            other.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (var client = other.AcceptTcpClient())
                        using (var stream = client.GetStream())
                        {
                            Gardalor.Network.RequestFraming.TryReadObject(stream, out var request);
                            lock (forwarded)
                                forwarded.Add(request);
                            Gardalor.Network.RequestFraming.WriteEnd(stream);
                        }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();

            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            var thisServer = Guid.NewGuid();
            var otherServer = Guid.NewGuid();
            var common = new CommonConfig("0a1b2c3d");
            common.Users.Add(new User { Name = "op", Group = new UserGroup() });
            common.Servers.Add(new SecServer { Id = thisServer, Name = "This" });
            common.Servers.Add(new SecServer { Id = Guid.NewGuid(), Name = "Off", ServerNetworkInfo = new Gardalor.ClientServer.Videowall.ServerNetworkInfo { Ip = "127.0.0.1", Port = closedPort } });
            common.Servers.Add(new SecServer { Id = otherServer, Name = "Other", ServerNetworkInfo = new Gardalor.ClientServer.Videowall.ServerNetworkInfo { Ip = "127.0.0.1", Port = ((IPEndPoint)other.LocalEndpoint).Port } });
            var devices = new List<rp055::Gardalor.MobilePushDeviceInfo> { new rp.MobilePushAndroidDeviceInfo { Token = "t1", UserName = "op", DeviceId = "d1" } };
            var push = Answers.Of<rp.IMobilePushService>(m => m == "Devices" ? devices : (object)true);
            var state = Gardalor.ServerStates.Active;
            sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetServerId" ? thisServer : m == "GetServerState" ? (object)state : null));
            var old = Gardalor.DebugParams.Instance.DebugMobilePushParams.WebServiceAddress;
            Gardalor.DebugParams.Instance.DebugMobilePushParams.WebServiceAddress = address;
            var dispatcher = new rp.MessageDispatcher(push, new rp.ServerDirectory(Answers.Of<ICommonConfigReader>(m => common)), Answers.Of<rp.IVersioned>(m => "Brightview"));
            var sender = new rp.MobilePushSender(dispatcher, new rp.InactiveDeviceCleaner(push), push);
            Func<string, string, rp055::Gardalor.MobilePush.MobilePushSendType, rp055::Gardalor.MobilePush.MobilePushRunnableMessage> message = (user, text, type) =>
                new rp055::Gardalor.MobilePush.MobilePushRunnableMessage
                {
                    SendType = type, UsersToSend = new List<User> { new User { Name = user } }, MessageToSend = text, EventType = "Alarm",
                    ServerId = thisServer.ToString(), ChannelId = Guid.NewGuid().ToString(), ChannelName = "Gate", DateTime = DateTime.UtcNow
                };
            Func<List<string>> sent = () => { lock (posted) return posted.Where(p => p.StartsWith("/send/")).ToList(); };
            try
            {
                sender.SendMessage(new List<rp055::Gardalor.MobilePush.MobilePushRunnableMessage>
                {
                    message("op", "Door opened", rp055::Gardalor.MobilePush.MobilePushSendType.UsersThenServers),
                    message("guest", "Not for op", rp055::Gardalor.MobilePush.MobilePushSendType.UsersOnly)
                });
                var deadline = DateTime.UtcNow.AddSeconds(20);
                while ((sent().Count == 0 || forwarded.Count == 0) && DateTime.UtcNow < deadline)
                    Thread.Sleep(100);
                var toDevice = Assert.Single(sent());
                Assert.StartsWith("/send/android ", toDevice);
                Assert.Contains("t1", toDevice);
                Assert.Contains("<MessageText>Door opened</MessageText>", toDevice);
                Assert.DoesNotContain("Not for op", toDevice);
                var request = Assert.IsType<rp055::Gardalor.ClientServer.MobilePushRequest>(Assert.Single(forwarded));
                Assert.Equal(otherServer, request.ServerId);
                Assert.True(new ConfigAuthorizator(Answers.Of<ICommonConfigReader>(m => common)).AuthenticateSuperUser(request.AuthInfo));
                Assert.Equal("Door opened", Assert.Single(request.MessagesToSend).MessageToSend);

                state = Gardalor.ServerStates.LicenseError;
                sender.SendMessage(message("op", "Second", rp055::Gardalor.MobilePush.MobilePushSendType.UsersOnly));
                Thread.Sleep(1500);
                Assert.Single(sent());
            }
            finally
            {
                sender.Dispose();
                Gardalor.DebugParams.Instance.DebugMobilePushParams.WebServiceAddress = old;
                sc.ServerCoreAccessor.SetCore(null);
                service.Stop();
                other.Stop();
            }
        }
    }
}
