using System;
using System.Collections.Generic;
using App.Client;
using AppServices;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Tests.VideoServer
{
    // ConfigLockHelper's registered server is process-wide.
    [Collection("Licensing")]
    public class CommonConfigTests
    {
        // The running server as the config controller reaches it through ConfigLockHelper.
        class Server : IServerControl
        {
            public Guid ServerId { get; } = Guid.NewGuid();
            public LicParams LicenseParameters { get; set; }
            public ServerInfo2 ServerPorts { get; } = new ServerInfo2(8080, 8443);
            public int Locks;
            public bool IsRunning => true;
            public ServerSettings ServerSettings => null;
            public void ApplyServerSettings(ServerSettings settings) { }
            public NetworkInfo GetGatewayServer() => null;
            public void GenerateEvent(CoreEvent coreEvent) { }
            public bool TryLockConfigUpdate() { Locks++; return true; }
            public void UnlockConfigUpdate() { Locks--; }
            public object SettingsLock { get; } = new object();
            public object MulticastServer => null;
            public ServerStates ServerState => ServerStates.Ok;
            public ServerStateSaveable GetSaveableState(ServerStateAccess access) => null;
            public void ResetState() { }
            public DatabaseInfo GetArchive() => null;
            public RealTimeCameraChannel GetRealTimeChannel(Guid channelId) => null;
            public RealTimeCameraChannel GetRealTimeChannel(Guid channelId, int channelsCount) => null;
            public IEnumerable<RealTimeCameraChannel> GetAllRealTimeChannels() => new RealTimeCameraChannel[0];
        }

        class Writer : IServerConfigWriter
        {
            public readonly List<CommonConfig> Written = new List<CommonConfig>();
            public void WriteConfig(SingleServerConfig config) => Written.Add(config.Config);
        }

        class Reader : ISingleServerConfigReader
        {
            public SingleServerConfig TryGetSingleServerConfig() => null;
        }

        static CommonConfig Config(Guid serverId, int port, params bool[] disabledChannels)
        {
            var config = new CommonConfig();
            config.Servers.Add(new SecServer { Id = serverId, Port = port, SslPort = 8443 });
            foreach (var disabled in disabledChannels)
            {
                var channel = new SecChannel { Id = Guid.NewGuid(), IsDisabled = disabled };
                config.ChannelsConfig.AddChannel(null, channel);
                config.BindChannelToServer(channel.Id, serverId);
            }
            return config;
        }

        [Fact]
        public void ConfigsTheLicenceCoversAreAppliedAndAMovedPortAsksForARestart()
        {
            var server = new Server { LicenseParameters = new LicParams { MaxCameras = 1 } };
            ConfigLockHelper.Register(server);
            var writer = new Writer();
            var controller = new CommonConfigController(writer, new Reader(), new ServerFacade(), new UpdateConfig());
            int changed = 0, critical = 0;
            controller.ConfigOnServerChanged += () => changed++;
            controller.ConfigOnServerChangedCritical += () => critical++;

            var first = Config(server.ServerId, 8080, false, false);
            controller.SetCommonConfig(first);                                    // the first config is applied unchecked
            controller.SetCommonConfig(Config(server.ServerId, 8080, false, false)); // two enabled channels, one licensed: refused
            Assert.Same(first, controller.GetCommonConfig());
            Assert.Equal(1, changed);

            var second = Config(server.ServerId, 8080, false, true);
            controller.SetCommonConfig(second);                                   // one enabled channel: applied, no restart
            Assert.Same(second, controller.GetCommonConfig());
            Assert.Equal(2, changed);

            controller.SetCommonConfig(Config(server.ServerId, 9090, false));     // not the port the server runs on: restart
            Assert.Equal(1, critical);
            Assert.Equal(3, writer.Written.Count);
            Assert.Equal(0, server.Locks);
        }
    }
}
