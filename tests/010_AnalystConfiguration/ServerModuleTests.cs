extern alias a010;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using a010::AnalystConfiguration;
using AppEnvironment;
using a010::AppEnvironment;
using AppServices;
using a010::ConfigStorage.RequestProcessors;
using Gardalor.ClientServer;
using a010::Gardalor.ClientServer;
using a010::Gardalor.ClientServer.RemoteClientControl;
using a010::Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.ClientServer.Videowall;
using a010::Gardalor.ClientServer.Videowall;
using Gardalor.Config;
using a010::Gardalor.Config;
using Gardalor.ConfigProviding;
using a010::Gardalor.ConfigProviding;
using ServiceHosting;
using Xunit;

namespace Tests.AnalystConfiguration
{
    public class ServerModuleTests
    {
        private class Service : DavBqKr8qoD8Dlr7j6x { public Service() : base("ConfigTest") { } }

        private class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(AppServices.CommandRequest request) { }
            public void Release() { }
        }

        private class FixedConfig : ICommonConfigReader
        {
            public CommonConfig GetCommonConfig() { return new CommonConfig("hash"); }
        }

        /// <summary>The server's own root module: the host's config reader and 010's module.</summary>
        private class ServerRoot : L4nNO4Boe8MBstod2C5
        {
            public override void RegisterSubModules(w2ZBIiBYEDikaJUGLvQ modules, hmxTE7Vzd6mMBPOFLPd context) { modules.AddModule<MobilePushModule>(); }
            public override void RegisterServices(cOnbdTBlwhmpOD3QC0k services, hmxTE7Vzd6mMBPOFLPd context) { services.ory5MHSQobW<ICommonConfigReader>(new FixedConfig()); }
        }

        [Fact]
        public void ModuleRegistersItsEndpointsAndNamedCommandsInTheServerHost()
        {
            var host = ServiceHostFactory.Start<ServerRoot>(new ServiceHosting.ServiceHost(new Handler(), new Service()), new StartupArguments(new string[0], false));

            var processors = host.GetRequestProcessors().GetRequestProcessorTypes();
            Assert.Contains(typeof(ServerInfoRequestProcessor), processors);
            Assert.Contains(typeof(HttpCommandRequestProcessor), processors);

            var locator = host.GetServiceProvider().GetService<IRequestProcessorLocator>();
            var time = locator.GetCommandProcessor("GetTime");
            Assert.IsType<UtcTimeProcessor>(time);
            Assert.NotSame(time, locator.GetCommandProcessor("gettime"));
            var serverTime = DateTime.Parse((string)time.Execute(new ChannelCommandExecutor(ErrorLog.GetLogger("ExternalCommands"))), System.Globalization.CultureInfo.GetCultureInfo("ru-RU"));
            Assert.InRange(serverTime, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            Assert.Throws<ServiceResolveException>(() => locator.GetCommandProcessor("nosuchcommand"));
        }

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

        /// <summary>An operator workstation connected to this server: it shows one monitor and answers each command it gets.</summary>
        private class Workstation : IRequestProcessorInfo
        {
            private readonly Guid _monitorId;
            public readonly List<UnifiedExternalCommandEvent> Received = new List<UnifiedExternalCommandEvent>();
            public Func<ClientSideProcessor, RemoteClientCommandResult> Answer;

            public Workstation(Guid monitorId) { _monitorId = monitorId; }
            public string GetRemoteIp() { return "127.0.0.1"; }
            public Guid GetClientId() { return Guid.Empty; }
            public dynamic GetMonitorInfo() { return new RemoteConnectionInfo("127.0.0.1", "ws", "operator", Guid.Empty, _monitorId); }

            public void SendEventSafe(Gardalor.RealTimeFrameProviding.CoreEvent commandEvent)
            {
                var command = (UnifiedExternalCommandEvent)commandEvent.RawEvent;
                Received.Add(command);
                new Thread(() => new RemoteCommandDispatcher(Host, null).SetCommandResult(Answer(command.ClientSideProcessor))).Start();
            }

            public IAppServiceHost Host;
        }

        [Fact]
        public void GridCommandGoesToTheWorkstationShowingTheMonitorAndReturnsItsReply()
        {
            var serverId = Guid.NewGuid();
            var config = new CommonConfig("hash");
            config.Servers.Add(new SecServer { Id = serverId, Name = "central", Ip = "127.0.0.1", Port = 8080 });
            var dataDirectory = ServerPaths.DataDirectory;
            ServerPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "gardalor-010-ws-" + Guid.NewGuid().ToString("N"));
            SingleServerConfigReader.Save(new SingleServerConfig { Config = config }, new SingleServerConfigReader().GetPath());
            var reader = new SingleServerConfigReader();
            var host = new ConfigServiceContainer(reader, new ConfigWriter(), new StorageManager(reader), new AppSettings(new NoLicence()), new Platform());
            host.Initialize(new Store { Config = config }, null);

            var monitorId = Guid.NewGuid();
            var camera = Guid.NewGuid();
            var workstation = new Workstation(monitorId) { Host = host };
            workstation.Answer = c => new RemoteClientCommandResult { RemoteClientCommandId = c.Id, ResultObject = "cell " + ((SetViewerInCellProcessor)c).Position + " shows " + ((SetViewerInCellProcessor)c).CameraId };
            var session = Guid.NewGuid();
            lock (ProcessorRegistry.Sessions)
                ProcessorRegistry.Sessions[session] = new ClientSession(workstation);
            try
            {
                var command = new SetViewerInCellProcessor { Id = Guid.NewGuid(), MonitorId = monitorId };
                command.InitCommandProcessor(null, new[] { new RequestParameter("position", "2"), new RequestParameter("cameraid", camera.ToString()) });
                Assert.True(command.ValidateArguments());

                var reply = new RemoteCommandDispatcher(host, null).ExecuteOnClientSide(command);

                Assert.Equal("cell 2 shows " + camera, (string)reply);
                Assert.Equal(serverId, Assert.Single(workstation.Received).Id);

                // A failure on the workstation comes back as the command's error; no workstation shows another monitor.
                workstation.Answer = c => new RemoteClientCommandResult { RemoteClientCommandId = c.Id, ExecutionException = new InvalidOperationException("no such cell") };
                Assert.Throws<ExecuteException>(() => new RemoteCommandDispatcher(host, null).ExecuteOnClientSide(new SetViewerInCellProcessor { Id = Guid.NewGuid(), MonitorId = monitorId }));
                Assert.Throws<ClientNotFoundExecuteException>(() => new RemoteCommandDispatcher(host, null).ExecuteOnClientSide(new ClearGridProcessor { Id = Guid.NewGuid(), MonitorId = Guid.NewGuid() }));
                Assert.False(new SetViewerInCellProcessor().ValidateArguments());
            }
            finally
            {
                lock (ProcessorRegistry.Sessions)
                    ProcessorRegistry.Sessions.Remove(session);
                ServerPaths.DataDirectory = dataDirectory;
            }
        }

        private class NoLicence : ILicenseParametersReader
        {
            public LicParams LicenseParameters => null;
            public LicenseInformation LicenseInformation => null;
        }

        private class ConfigWriter : a010::EventUtilities.ISingleServerConfigWriter
        {
            public Guid GetServerId() { return Guid.Empty; }
            public void SaveConfig(SingleServerConfig config) { }
            public void UpdateSingleServerConfigStorageServerUrl(SingleServerConfig config) { }
        }

        private class Platform : IPlatformSettingsProvider
        {
            public ServerConfigurationInfo GetCurrentServerConfig() { return new ServerConfigurationInfo(); }
        }
    }
}
