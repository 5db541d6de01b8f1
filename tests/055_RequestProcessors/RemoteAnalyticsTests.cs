extern alias rp055;
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Xunit;
using ws = rp055::Gardalor.ClientServer.WebSockets;

namespace Tests.RequestProcessors
{
    [Collection("Licensing")]
    public class RemoteAnalyticsTests
    {
        /// <summary>
        /// Remote analytics between two running servers: the server (-instance 200) whose config binds its stand-in camera channel
        /// (the tampering analyst, motion detection) to a video analytics server, the second running server (-instance 201), starts
        /// the channel's analyser (RemoteAnalyticsService, RemoteCameraAnalyser), which connects to the analytics server's /webapi/ws
        /// as the config's owner (signed in from the handshake) and subscribes to the channel's events: the keyless analytics server
        /// refuses the subscription "License error" (its config storage's request). Asked to create a camera, that server, no
        /// video analytics server in its own config, refuses as an archive server.
        /// </summary>
        [Fact]
        public void AServersChannelIsAnalysedOnTheVideoAnalyticsServerItsConfigNames()
        {
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            var port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using (var analytics = new Tests.NetworkServer.RunningServer(config => config.Replace("<ServerNetworkInfo>", "<ServerNetworkInfo><Ip>127.0.0.1</Ip>")
                .Replace("<Port>8080</Port>", "<Port>" + port + "</Port>"), 201, null, port))
            using (var camera = new IpCamera.StandInCamera(Tests.CameraKit.CameraKitHost.H264("320x240"), null, "admin", "secret"))
            {
                var tampering = new Guid("37EA4B56-949B-4AB7-B8A7-80EB116BF56D");
                var channel = Tests.CameraKit.CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(tampering);
                var withPlugins = Tests.NetworkServer.RunningServer.WithPlugins(new[] { "059_Tampering.dll", "031_ImageTamperingDetection.dll", "037_ShelfFullness.dll",
                    "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" }, channel);
                Action<string> prepare = app =>
                {
                    withPlugins(app);
                    var dataDirectory = AppServices.ServerPaths.DataDirectory;
                    try
                    {
                        AppServices.ServerPaths.DataDirectory = app;
                        var config = new Gardalor.ConfigProviding.SingleServerConfigReader(Path.Combine(app, "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
                        var server = new Gardalor.Config.SecServer { Id = Guid.NewGuid(), Name = "Analytics", VideoAnalyticsServer = true };
                        server.ServerNetworkInfo.Ip = "127.0.0.1";
                        server.ServerNetworkInfo.Port = analytics.WebApiPort;
                        config.Config.BindChannelToServer(channel.Id, config.Config.Servers[0].Id);
                        config.Config.Servers.Add(server);
                        config.Config.BindChannelToVideoAnalyticsServer(channel.Id, server.Id);
                        new App.Client.ServerConfigReader().WriteConfig(config);
                    }
                    finally
                    {
                        AppServices.ServerPaths.DataDirectory = dataDirectory;
                    }
                };
                using (var server = new Tests.NetworkServer.RunningServer(instance: 200, prepareApp: prepare))
                    Assert.True(analytics.WaitForLog("Error processing a command: SubscribeEvents" + Environment.NewLine + "Gardalor.GardalorException: License error", 60),
                        server.Log + analytics.Log);

                using (var client = new ClientWebSocket())
                {
                    client.Options.SetRequestHeader("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("root:")));
                    client.ConnectAsync(new Uri("ws://127.0.0.1:" + analytics.WebApiPort + "/webapi/ws"), CancellationToken.None).Wait();
                    var create = "{\"requestId\":\"" + Guid.NewGuid() + "\",\"commandType\":7,\"CameraInfo\":{\"CameraId\":\"" + channel.Id + "\",\"AnalystsSettings\":{}}}";
                    client.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(create)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                    var buffer = new byte[65536];
                    var received = client.ReceiveAsync(new ArraySegment<byte>(buffer), new CancellationTokenSource(20000).Token).Result;
                    var response = rp055::RequestProcessors.MessageSerializer.Deserialize(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(buffer, received.Count)));
                    Assert.Equal(ws.MessageCode.Error, response.GetMessageCode());
                    Assert.Contains("Attempt to create camera on archive server", Encoding.UTF8.GetString(response.GetPayload()));
                }
            }
        }
    }
}
