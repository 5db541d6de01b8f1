using System;
using System.Collections.Generic;
using System.Linq;
using App.Client;
using App.Licensing;
using AppServices;
using aXDAXIdGllOaXcuGlAAu;
using Gardalor;
using Gardalor.Config;
using ServerCore;
using ServiceHosting;
using Xunit;

namespace Tests.VideoServer
{
    // The licence module's key stand-ins and the current host are process-wide.
    [Collection("Licensing")]
    public class ChannelsManagerTests
    {
        public class Channels : IChannelsConfigReader
        {
            public static readonly List<SecChannel> All = new List<SecChannel>();
            public IEnumerable<SecChannel> SecChannels => All;
            public ChannelFullConfig FindChannelConfig(Guid channelId) => null;
        }

        // This server's common config: the channels above, bound to it.
        public class Config : ICommonConfigController, Gardalor.ConfigProviding.ISingleServerConfigReader
        {
            public static readonly CommonConfig Common = new CommonConfig { Servers = { new SecServer { Id = Guid.NewGuid() } } };
            public CommonConfig GetCommonConfig() => Common;
            public event Action ConfigOnServerChanged { add { } remove { } }
            public void OnConfigChangedCritical() { }
            public Gardalor.ConfigProviding.SingleServerConfig TryGetSingleServerConfig() => new Gardalor.ConfigProviding.SingleServerConfig(Common);
        }

        public class Publisher : ServerConfigProvider, IServerStatePublisher
        {
            public IServerStatePublisher GetStatePublisher() => this;
            public void PublishState(ServerStates state) { }
        }

        // The licence and channel services as the server's module joins them.
        public class Module : HostModule
        {
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
            {
                modules.AddModule<LicensingModule>();
            }

            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.AddSingleton<IChannelsConfigReader, Channels>();
                services.AddSingleton<ServerConfigProvider, Publisher>();
                services.AddSingleton<ManagedServiceBase, ServerStateManager>();
                services.AddSingleton<ICommonConfigController, Config>();
                services.AddSingleton<Gardalor.ConfigProviding.ISingleServerConfigReader, Config>();
                services.AddSingleton<IChannelsManager, ChannelsManager>();
            }
        }

        class Service : ServiceProcessDescription { public Service() : base("ChannelsTest") { } }

        class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { request.Terminate(0, "test done"); }
            public void Release() { }
        }

        [Fact]
        public void LicenceCheckRefusesNoKeyAndMoreChannelsThanLicensedAndReportsALicenceChange()
        {
            Channels.All.Clear();
            Channels.All.AddRange(new[] { new SecChannel { Id = Guid.NewGuid() }, new SecChannel { Id = Guid.NewGuid() },
                new SecChannel { Id = Guid.NewGuid(), IsDisabled = true } });
            foreach (var channel in Channels.All)
            {
                Config.Common.ChannelsConfig.AddChannel(null, channel);
                Config.Common.BindChannelToServer(channel.Id, Config.Common.Servers[0].Id);
            }
            var services = ServiceHostFactory.Start<Module>(new ServiceHost(new Handler(), new Service()),
                new StartupArguments(new string[0], false)).GetServiceProvider();
            var channels = services.GetService<IChannelsManager>();
            var state = services.GetService<ManagedServiceBase>();
            var licence = services.GetService<ILicenseState>();
            var changes = 0;
            channels.SetLicenseChangedHandler(() => changes++);

            // no dongle: the licence module finds no licence
            state.SetServerState(ServerStates.Ok);
            channels.StartAllChannels();
            channels.CheckLicense();
            Assert.Equal(ServerStates.LicenseError, state.GetServerState());
            Assert.Equal(2, channels.GetChannels().Count);
            Assert.Single(channels.GetDisabledChannels());

            // a licence for one camera does not cover two enabled channels
            state.SetServerState(ServerStates.Ok);
            licence.LicenseInformation = new LicenseInformation { LicenseId = "L1" };
            licence.LicenseParameters = new LicParams { MaxCameras = 1 };
            channels.CheckLicense();
            Assert.Equal(ServerStates.LicenseError, state.GetServerState());
            Assert.Equal(1, changes);

            // two cameras do
            state.SetServerState(ServerStates.Ok);
            licence.LicenseParameters = new LicParams { MaxCameras = 2 };
            channels.CheckLicense();
            Assert.Equal(ServerStates.Ok, state.GetServerState());
            Assert.Equal(2, changes);
        }
    }
}
