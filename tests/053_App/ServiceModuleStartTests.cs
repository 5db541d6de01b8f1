extern alias app053;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using app053::App.Archiving;
using app053::AppServices;
using app053::Gardalor.ConfigProviding;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using AppServices;
using ServiceHosting;
using Tests.NetworkServer;
using Xunit;
using ChannelsConfigReader = app053::App.Archiving.ChannelsConfigReader;
using IChannelsConfigReader = app053::App.Archiving.IChannelsConfigReader;
using MultiServerConfigReader = app053::App.Archiving.MultiServerConfigReader;
using GeneralConfigParamsReader = app053::Gardalor.Config.GeneralConfigParamsReader;
using IGeneralConfigParamsReader = app053::Gardalor.Config.IGeneralConfigParamsReader;
using ConfigProviderException = app053::Gardalor.Config.ConfigProviderException;

namespace Tests.ClientServiceLayer
{
    /// <summary>
    /// The client's service layer started as its host starts it: 029's ServiceHostFactory.Start with a
    /// root module that adds 053's ServiceModule and registers what the client application gives it
    /// (its config manager and readers, no cloud config holder, no decoders, the clock). The session and
    /// the config point it at the running server on this machine (the built 045 server as -instance 105).
    /// </summary>
    [Collection("053 client session")]
    public class ServiceModuleStartTests
    {
        internal sealed class Service : ServiceProcessDescription { public Service() : base("ClientServiceLayer") { } }

        internal sealed class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { }
            public void Release() { }
        }

        private sealed class NotSynchronized : IClock
        {
            public bool IsSynchronized() => false;
            public bool IsServerSynchronized(string serverUrl) => false;
        }

        internal sealed class ClientHost : HostModule
        {
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context) => modules.AddModule<ServiceModule>();

            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.AddSingleton<ICommonConfigReader, CommonConfigManager>();
                services.AddSingleton<ICommonConfigController, CommonConfigManager>();
                services.AddSingleton<ICloudConfigClient, ConfigClientTests.TimedOutHolder>();
                services.AddSingleton<IChannelsConfigReader, ChannelsConfigReader>();
                services.AddSingleton<IMultiServerConfigReader, MultiServerConfigReader>();
                services.AddSingleton<IGeneralConfigParamsReader, GeneralConfigParamsReader>();
                services.AddSingleton<IConnectionPool, ArchiveSearchTests.NoPlayback>();
                services.AddSingleton<IClock, NotSynchronized>();
            }
        }

        internal static string LogOf(Action clientWork, string awaited)
        {
            var folder = Path.Combine(Path.GetTempPath(), "h053-log-" + Guid.NewGuid().ToString("N"));
            string before = global::AppServices.Logger.LogDirectory, log = "";
            global::AppServices.Logger.LogDirectory = folder;
            try
            {
                clientWork();
                for (var deadline = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < deadline && !log.Contains(awaited); Thread.Sleep(100))
                    log = Directory.Exists(folder) ? string.Concat(Directory.GetFiles(folder).Select(File.ReadAllText)) : "";
                return log;
            }
            finally
            {
                global::AppServices.Logger.LogDirectory = before;
            }
        }

        [Fact]
        public void ServiceModule_StartedAndAskingTheRunningServer()
        {
            using (var server = new RunningServer(c => c.Replace("<Users />", "<Users><User><Name>op</Name><PassHash>pw</PassHash></User></Users>"), 105))
            {
                var auth = AuthInfo.CreateFromStrings("op", "pw");
                var urls = new ServerUrls("http://127.0.0.1:" + server.RequestPort);
                AppSession.Start(new ClientSession(urls.LocalUrl, auth));
                var host = ServiceHostFactory.Start<ClientHost>(new ServiceHosting.ServiceHost(new Handler(), new Service()), new StartupArguments(new string[0], false));
                ServiceProvider services = host.GetServiceProvider();

                // The client's config: one server (the running one) and a channel bound to it.
                var config = new CommonConfig { Id = Guid.NewGuid() };
                Guid serverId = Guid.NewGuid(), channelId = Guid.NewGuid();
                config.Servers.Add(new SecServer { Id = serverId, Name = "Main", Ip = "127.0.0.1", Port = server.RequestPort });
                config.ChannelsConfig.AddChannel(null, new SecChannel { Id = channelId, Name = "Cam" });
                config.ChannelsBindings[channelId] = new ChannelBindings { ServerId = serverId };
                var manager = (CommonConfigManager)services.GetService<ICommonConfigController>();
                Assert.Same(manager, services.GetService<ICommonConfigReader>());
                manager.SetCommonConfig(config);

                // The config client of the module (ConfigServiceFactory): the user's config is refused
                // for want of a licence, reported as not loaded; the manager keeps its config, no change raised.
                var configClient = services.GetService<IConfigServiceFactory>().GetSingleUserConfigProvider(urls, auth);
                Assert.IsType<ConfigProviderException>(Record.Exception(() => configClient.GetSingleUserConfig()));
                int changed = 0;
                manager.ConfigOnServerChanged += () => changed++;
                manager.OnConfigChanged();
                Assert.Same(config, manager.GetCommonConfig());
                Assert.Equal(0, changed);

                // The archive search the module builds (its channel processor factory): the channel's
                // server refuses the special events for want of a licence; the search logs it, no events.
                var search = services.GetService<IChannelProcessorFactory>().Create();
                Gardalor.Archiving.FindSpecialEventsResult found = null;
                string log = LogOf(() => found = search.FindSpecialEvents(new SpecialEventsSelector(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { channelId }),
                    Guid.Empty, SelectedItems<EventCategories>.CreateAll(), DateTime.UtcNow.AddDays(-1), DateTime.UtcNow, true, 0, 10, null)), "License error");
                Assert.Empty(found.Events);
                Assert.Contains("Getting Special Events from a Specific Server", log);
                Assert.Contains("License error", log);

                // The intervals through the module's archive server resolver: the channel's server is
                // asked (its archive and, in the first two minutes, the compressed one) and refuses.
                List<Gardalor.Archiving.ArchiveDateTimeInterval> intervals = null;
                log = LogOf(() => intervals = services.GetService<IArchiveIntervalsProvider>().GetArchiveIntervalsAsync(new List<Guid> { channelId },
                    DateTime.UtcNow.AddDays(-1), DateTime.UtcNow).Result, "License error");
                Assert.Empty(intervals);
                Assert.Contains("An error occurred when receiving fragments.", log);
                Assert.Contains("License error", log);
            }
        }
    }
}
