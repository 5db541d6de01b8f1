extern alias a010;
extern alias rp055;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using a010::AnalystConfiguration;
using a010::AppEnvironment;
using a010::Gardalor.ClientServer.Videowall;
using App.Client;
using App.Licensing;
using AppServices;
using aXDAXIdGllOaXcuGlAAu;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using ServiceHosting;
using Xunit;
using CoreEvent = Gardalor.RealTimeFrameProviding.CoreEvent;
using ICommonConfigController = Gardalor.Config.ICommonConfigController;
using ServerConfigProvider = aXDAXIdGllOaXcuGlAAu.ServerConfigProvider;
using IChannelsConfigReader = Gardalor.Config.IChannelsConfigReader;
using ServiceHost = ServiceHosting.ServiceHost;

namespace Tests.AnalystConfiguration
{
    // The licence module's state and the current host are process-wide.
    [Collection("Licensing")]
    public class FailoverTests
    {
        private class Store : IVideowallConfigStore
        {
            public CommonConfig Config;
            public void SaveCommonConfig(CommonConfig config) { Config = config; }
            public CommonConfig GetConfig() { return Config; }
            public CommonConfig GetCommonConfigCopy() { return Config; }
            public void SaveServerData(string username, byte[] data) { }
            public void SaveVideowallConfig(VideowallConfig videowallConfig) { }
            public VideowallConfig GetVideowallConfig() { return null; }
            public byte[] GetServerSnapshot(Guid serverId) { return null; }
        }

        private class Reader : ISingleServerConfigReader
        {
            public SingleServerConfig Config;
            public SingleServerConfig TryGetSingleServerConfig() { return Config; }
        }

        // The reserve server's services as its module joins them (045's channels keeper, reservation counter, licence),
        // with the live channels recorded.
        public class Module : HostModule
        {
            public static CommonConfig Config;
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context) => modules.AddModule<LicensingModule>();
            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.AddInstance<ICommonConfigController>(new ServerConfig());
                services.AddSingleton<ICommonConfigReader, ServerConfig>();
                services.AddSingleton<ISingleServerConfigReader, ServerConfig>();
                services.AddSingleton<IChannelsConfigReader, App.Client.ChannelsConfigReader>();
                services.AddSingleton<ServerConfigProvider, Publisher>();
                services.AddSingleton<ManagedServiceBase, ServerStateManager>();
                services.AddSingleton<IServerReserving, ChannelReservationManager>();
                services.AddInstance<IRtChannelsController>(new LiveChannels());
                services.AddSingleton<IChannelsManager, ChannelsManager>();
            }
        }

        public class ServerConfig : ICommonConfigController, ICommonConfigReader, ISingleServerConfigReader
        {
            public CommonConfig GetCommonConfig() => Module.Config;
            public event Action ConfigOnServerChanged { add { } remove { } }
            public void OnConfigChangedCritical() { }
            public SingleServerConfig TryGetSingleServerConfig() => new SingleServerConfig(Module.Config);
        }

        public class Publisher : ServerConfigProvider, IServerStatePublisher
        {
            public IServerStatePublisher GetStatePublisher() => this;
            public void PublishState(ServerStates state) { }
        }

        public class LiveChannels : IRtChannelsController
        {
            public readonly List<string> Seen = new List<string>();
            public event Action<Guid> RtChannelStoped { add { } remove { } }
            public event Action<Guid> RtChannelStarted { add { } remove { } }
            public bool IsRealTimeCameraChannelExist(Guid channelId) => false;
            public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId) => null;
            public IEnumerable<RealTimeCameraChannel> GetAllRealTimeCameraChannels() => new RealTimeCameraChannel[0];
            public void AddRtChannel(Guid channelId) { }
            public void StartRtChannel(Guid channelId) { lock (Seen) Seen.Add("start " + channelId); }
            public void StopRtChannel(Guid channelId) { lock (Seen) Seen.Add("stop " + channelId); }
            public void RemoveRtChannel(Guid channelId) { }
        }

        class Service : ServiceProcessDescription { public Service() : base("FailoverTest") { } }

        class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { request.Terminate(0, "test done"); }
            public void Release() { }
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        /// <summary>
        /// Failover, on the reserve server's side with the two servers' configs: its monitor asks the main server
        /// (fast reservation) over the request protocol each second whether it is up. The reserve server's channels keeper
        /// (045) starts its own channel only; while nothing answers at the main server's address, the channel the reserve
        /// server backs up is taken over (once, with one ReservingStartedEvent) and started there, within the licence's
        /// reserve channels (none without a key); when the main server answers with its id (here the test's listener on
        /// its port, answering as 055's ServerIsAvailableRequestProcessor does behind the licence check), the channel is
        /// given back and stops on the reserve server.
        /// </summary>
        [Fact]
        public void ChannelsOfAFailedServerMoveToItsReserveAndGoBackWhenItAnswers()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Guid reserve = Guid.NewGuid(), main = Guid.NewGuid();
            // the reserve server's copy of the common config: it is named first (this server)
            var config = new CommonConfig("hash");
            config.Servers.Add(new SecServer { Id = reserve, Name = "Reserve", ServerNetworkInfo = new Gardalor.ClientServer.Videowall.ServerNetworkInfo { Ip = "127.0.0.1", Port = 1 } });
            config.Servers.Add(new SecServer { Id = main, Name = "Main", UseFastReservation = true, ServerNetworkInfo = new Gardalor.ClientServer.Videowall.ServerNetworkInfo { Ip = "127.0.0.1", Port = port } });
            var reserved = new SecChannel { Id = Guid.NewGuid(), Name = "Gate" };
            var other = new SecChannel { Id = Guid.NewGuid(), Name = "Yard" };
            var own = new SecChannel { Id = Guid.NewGuid(), Name = "Hall" };
            config.ChannelsConfig.AddChannel(null, reserved);
            config.ChannelsConfig.AddChannel(null, other);
            config.ChannelsConfig.AddChannel(null, own);
            config.ChannelsBindings[reserved.Id] = new ChannelBindings { ServerId = main, ReservedServerId = reserve };
            config.ChannelsBindings[other.Id] = new ChannelBindings { ServerId = main };
            config.ChannelsBindings[own.Id] = new ChannelBindings { ServerId = reserve };
            Module.Config = config;
            var services = ServiceHostFactory.Start<Module>(new ServiceHost(new Handler(), new Service()),
                new StartupArguments(new string[0], false)).GetServiceProvider();
            var channels = (ChannelsManager)services.GetService<IChannelsManager>();
            var live = (LiveChannels)services.GetService<IRtChannelsController>();
            var reserving = (ChannelReservationManager)services.GetService<IServerReserving>();
            channels.StartAllChannels();
            lock (live.Seen) Assert.Equal(new[] { "start " + own.Id }, live.Seen);
            // without a key the licence has no reserve channels: a take-over starts nothing
            channels.StartReservedChannel(reserved.Id);
            lock (live.Seen) Assert.Single(live.Seen);
            services.GetService<ILicenseState>().LicenseParameters = new LicParams { MaxReservedChannels = 1 };

            // The server's channels keeper hears of channels taken over and given back through the notifier.
            var notifier = new ReplicationArchiveProvider(null, null, null, null, null, null);
            channels.FollowReservation(notifier);
            var published = new List<CoreEvent>();
            Action<CoreEvent> listen = e => { lock (published) published.Add(e); };
            ChannelEventPublisher.Published += listen;
            var store = new Store { Config = config };
            var answering = true;
            Thread mainServer = null;
            try
            {
                var monitor = new ReservedServerMonitor(null, new Reader { Config = new SingleServerConfig { Config = config } },
                    new ReservationChannelSwitcher(notifier, new CoreEventPublisher()), store, reserving);
                monitor.StartServerListRefresh();

                // nothing answers at the main server's address
                WaitFor(() => { lock (live.Seen) return live.Seen.Count > 1; });
                Thread.Sleep(1500);   // more rounds: still taken over once
                lock (live.Seen) Assert.Equal(new[] { "start " + own.Id, "start " + reserved.Id }, live.Seen);
                Assert.True(reserving.IsReserving(reserved.Id));
                lock (published) Assert.Single(published, e => e.RawEvent is a010::Gardalor.RealTimeFrameProviding.ReservingStartedEvent);

                // the main server is back: it answers the availability request at its address
                var requests = new List<object>();
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                mainServer = new Thread(() =>
                {
                    while (answering)
                    {
                        try
                        {
                            using (var client = listener.AcceptTcpClient())
                            {
                                var stream = client.GetStream();
                                object request;
                                RequestFraming.TryReadObject(stream, out request);
                                lock (requests) requests.Add(request);
                                RequestFraming.WriteObject(stream, new rp055::ServerCore.ServerIsAvailableInfo { ServerId = main, IsActive = true });
                                RequestFraming.WriteEnd(stream);
                            }
                        }
                        catch (Exception) { if (!answering) return; }
                    }
                }) { IsBackground = true };
                mainServer.Start();
                WaitFor(() => { lock (live.Seen) return live.Seen.Count > 2; });
                lock (live.Seen) Assert.Equal("stop " + reserved.Id, live.Seen[2]);
                Assert.False(reserving.IsReserving(reserved.Id));
                lock (published) Assert.Single(published, e => e.RawEvent is a010::Gardalor.RealTimeFrameProviding.ReservingStoppedEvent);
                lock (requests)
                    Assert.Equal("http://127.0.0.1:" + port, Assert.IsType<rp055::ServerCore.ServerIsAvailableRequest>(requests[0]).ServerUrl);

                // the monitor tracks nothing once no channel of another server is backed up here
                config.ChannelsBindings.Remove(reserved.Id);
                monitor.StartServerListRefresh();
                WaitFor(() => monitor.ServerIds.Count == 0);
            }
            finally
            {
                answering = false;
                listener.Stop();
                mainServer?.Join(5000);
                ChannelEventPublisher.Published -= listen;
            }
        }
    }
}
