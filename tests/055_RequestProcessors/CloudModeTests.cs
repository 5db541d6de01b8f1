extern alias rp055;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Xunit;
using dto = rp055::Gardalor.Network.WebSockets.Dto;
using rp = rp055::RequestProcessors;

namespace Tests.RequestProcessors
{
    /// <summary>Cloud mode: the analytics camera a cloud server opens goes into the analytics server's config.</summary>
    [Collection("Licensing")]
    public class CloudModeTests
    {
        private static SecChannel AnalysedChannel()
        {
            var channel = new SecChannel { Id = Guid.NewGuid(), Name = "Gate", AnalyseStreamType = StreamTypes.Alternative, AnalyzeTemp = 5 };
            channel.StreamsSettings[StreamTypes.Alternative] = new CameraStreamSettings(StreamTypes.Alternative) { Parameters = new Gardalor.RealTimeFrameProviding.SubStreamParameters(StreamTypes.Alternative) };
            return channel;
        }

        private static (CommonConfig, Guid) ConfigOfServerAt(int port)
        {
            var config = new CommonConfig("");
            var server = new SecServer { Id = Guid.NewGuid(), Ip = "127.0.0.1", Port = port };
            config.Servers.Add(server);
            config.UserGroups.Add(new UserGroup { Id = Guid.NewGuid(), Name = "Admins" });
            return (config, server.Id);
        }

        private static rp.ServerConfigSynchronizer Synchronizer(CommonConfig config, Action<Action> onChanged) =>
            new rp.ServerConfigSynchronizer(Answers.Of<ISingleServerConfigReader>(m => new SingleServerConfig { Config = config }),
                Answers.OfCalls<ICommonConfigController>(call => { if (call.MethodName == "add_ConfigOnServerChanged") onChanged((Action)call.Args[0]); return null; }));

        /// <summary>
        /// The cloud server's command for a channel (CommandFactory) carries its analysed stream; the analytics
        /// server's synchronizer (the cloud branch's IAnalyticsCameraRegistry) saves its config with a loopback
        /// channel of that id bound to itself on its request port (a stand-in storage here), and the registration
        /// ends when the server tells the config is applied.
        /// </summary>
        [Fact]
        public async Task TheAnalyticsCameraIsSavedIntoTheServersConfig()
        {
            var storage = new TcpListener(IPAddress.Loopback, 0);
            storage.Start();
            var (config, serverId) = ConfigOfServerAt(((IPEndPoint)storage.LocalEndpoint).Port);
            Action applied = null;
            var synchronizer = Synchronizer(config, handler => applied = handler);
            var channel = AnalysedChannel();
            var command = (dto.CreateVideoAnalyticsServerCameraCommand)rp.CommandFactory.CreateAnalyticsCameraCommand(channel);

            var registration = synchronizer.RegisterCameraAsync(command.CameraInfo);
            object request;
            using (var client = await storage.AcceptTcpClientAsync())
            {
                Assert.True(Gardalor.Network.RequestFraming.TryReadObject(client.GetStream(), out request));
                Gardalor.Network.RequestFraming.WriteEnd(client.GetStream());   // saved: no answer
            }
            storage.Stop();
            applied();
            await registration;

            var saved = (CommonConfig)((dynamic)request).CommonConfig;
            var camera = saved.ChannelsConfig.GetChannel(channel.Id);
            Assert.Equal("VideoAnalyticsServerCamera", camera.Name);
            Assert.Equal("127.0.0.1", camera.Ip);
            Assert.Equal(StreamTypes.Alternative, camera.AnalyseStreamType);
            Assert.Contains(CameraStreamRole.Record, camera.StreamsSettings[StreamTypes.Alternative].StreamRoles);
            Assert.Equal(serverId, saved.ChannelsBindings[channel.Id].ServerId);
            Assert.Null(config.ChannelsConfig.GetChannel(channel.Id));   // the reader's config is left as it was
        }

        /// <summary>
        /// The running server started with -cloud (-instance 198) comes up in cloud mode; the synchronizer's save
        /// reaches its config storage, which refuses it without a key ("License error"): the registration fails.
        /// </summary>
        [Fact]
        public async Task TheCloudModeServerStartsAndItsStorageRefusesTheSaveWithoutAKey()
        {
            using (var server = new Tests.NetworkServer.RunningServer(instance: 198, arguments: "-cloud"))
            {
                Assert.Contains("Startup: Ready", server.Log);
                var (config, _) = ConfigOfServerAt(server.RequestPort);
                var error = await Assert.ThrowsAsync<rp.ServerCommandException>(() => Synchronizer(config, handler => { }).RegisterCameraAsync(
                    ((dto.CreateVideoAnalyticsServerCameraCommand)rp.CommandFactory.CreateAnalyticsCameraCommand(AnalysedChannel())).CameraInfo));
                Assert.Equal("Failed to perform configuration", error.Message);
                Assert.Equal("License error", Assert.ThrowsAny<Exception>(() => new rp055::ServerCore.ConfigProviderRequestSender(config.Servers[0].GetServerUrls(), AuthInfo.GetCurrent()).SaveConfig(config)).Message);
            }
        }

        private class ConfigReader : ICommonConfigReader
        {
            public CommonConfig Config;
            public CommonConfig GetCommonConfig() => Config;
        }

        /// <summary>
        /// The cloud branch's IChannelSettingsStore (CloudAnalyticsLauncher) links a channel to the least loaded video analytics
        /// server of the config: of two, the one no channel is bound to, the running server (-instance 199) at its web API port
        /// (the other, at a closed port, analyses a channel already). Its open-camera command reaches that server, which has no
        /// processor for it (CreateAnalyticsCameraProcessor is left out) and answers an error, so the launcher retries until cancelled.
        /// </summary>
        [Fact]
        public void TheCloudLauncherOpensTheCameraOnTheLeastLoadedAnalyticsServer()
        {
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name></Group><PassHash>pw</PassHash></User></Users>"), 199))
            {
                var config = new CommonConfig { SuperUser = "op", SuperPass = "pw" };
                var busy = new SecServer { Id = Guid.NewGuid(), VideoAnalyticsServer = true, Ip = "127.0.0.1", Port = 9 };
                var free = new SecServer { Id = Guid.NewGuid(), VideoAnalyticsServer = true, Ip = "127.0.0.1", Port = server.WebApiPort };
                config.Servers.AddRange(new[] { busy, free });
                config.ChannelsBindings[Guid.NewGuid()] = new ChannelBindings { VideoAnalyticsServerId = busy.Id };
                config.CloudSettings.CloudAccountCredentials.UserEmail = "op";
                config.CloudSettings.CloudAccountCredentials.Password = "pw";
                var reader = new ConfigReader { Config = config };
                var channel = AnalysedChannel();
                var launcher = new rp.CloudAnalyticsLauncher(reader, new rp055::ServerCore.CloudServerClient(reader), new rp055::ServerCore.AgentSettings());
                using (var link = launcher.LoadChannelSettingsAsync(channel).Result)
                {
                    Assert.Equal("ws://127.0.0.1:" + server.WebApiPort + "/webapi/ws", link.GetServerUrls().LocalUrl);
                    link.StartAsync().Wait();
                    Assert.Equal(rp055::Gardalor.ClientServer.WebSockets.MessageCode.Success, link.SendCommandAsync(rp.CommandFactory.CreateAuthorizeCommand("op", "pw")).Result.GetMessageCode());
                    launcher.SaveChannelSettingsAsync(link, channel, new System.Threading.CancellationTokenSource(5000).Token).Wait();
                    Assert.Contains("Error processing a command: CreateAutomaticVideoAnalyticsServerCamera", server.Log);
                }
            }
        }

        /// <summary>
        /// ServerConfigProvider (IServerConfigurator) keeps the server's settings, id and config in its config
        /// folder: default settings made from a certificate are written where the server reads them (045's
        /// ServerConfigReader), and an imported config gives this server's ports.
        /// </summary>
        [Fact]
        public void TheServerConfiguratorKeepsSettingsAndConfigInTheConfigFolder()
        {
            var dataDirectory = AppServices.ServerPaths.DataDirectory;
            try
            {
                AppServices.ServerPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "gardalor-cfg-" + Guid.NewGuid().ToString("N"));
                var provider = new rp.ServerConfigProvider();
                var settings = provider.CreateServerSettings(null);
                Assert.Equal(settings.ServerPort, new App.Client.ServerConfigReader().TryGetServerSettings().ServerPort);
                Assert.Same(provider.TryGetServerSettings(), provider.GetCachedServerSettings());

                var id = provider.GetServerId();
                Assert.Equal(id, provider.TryGetServerId());
                var (config, _) = ConfigOfServerAt(8123);
                config.Servers[0].Id = id;
                config.Servers[0].SslPort = 8443;
                provider.ImportServerConfig(new SingleServerConfig { Config = config });
                var ports = provider.GetPortSettings();
                Assert.Equal(8123, ports.GetServerPort());
                Assert.Equal(8443, ports.GetSslServerPort());
            }
            finally
            {
                AppServices.ServerPaths.DataDirectory = dataDirectory;
            }
        }
    }
}
