extern alias a010;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Gardalor.ClientServer;
using a010::Gardalor.ClientServer;
using a010::Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using a010::Gardalor.Config;
using Gardalor.ConfigProviding;
using a010::Gardalor.ConfigProviding;
using Gardalor.Monitoring;
using a010::Gardalor.Monitoring;
using m7PtxAxH3O98Jrwsbct;
using MonitoringAgent;
using MonitoringReceiverStandIn;
using Newtonsoft.Json.Linq;
using SylaFen.Json;
using Xunit;

namespace Tests.MonitoringAgentJobs
{
    public class MonitoringAgentTests
    {
        private static readonly Guid ServerId = Guid.NewGuid();

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static CommonConfig Config(int serverPort)
        {
            var config = new CommonConfig();
            config.Servers.Add(new SecServer { Id = ServerId, Name = "Local", Ip = "127.0.0.1", Port = serverPort });
            config.MonitoringInfo.MonitoringIsEnabled = true;
            config.MonitoringInfo.ServerForMonitoring.Add(ServerId);
            config.MonitoringInfo.MonitoringUserName = "agent";
            config.MonitoringInfo.MonitoringPass = "secret";
            return config;
        }

        private class FixedReader : ICommonConfigReader
        {
            public CommonConfig Config;
            public CommonConfig GetCommonConfig() { return Config; }
        }

        private class CountingReader : ISingleServerConfigReader
        {
            public int Reads;
            public SingleServerConfig Result;
            public SingleServerConfig TryGetSingleServerConfig() { Reads++; return Result; }
        }

        /// <summary>
        /// The workers' loops are async void and never end; started under xunit's context the test
        /// would wait for them, so they start on a thread of their own.
        /// </summary>
        private static void StartOutsideTestContext(Action start)
        {
            var thread = new Thread(() => start());
            thread.Start();
            thread.Join();
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        private class ServerCore : AppServices.IServerCore
        {
            public object SettingsLock { get; } = new object();
            public object MulticastServer => null;
            public global::Gardalor.ServerStates ServerState => global::Gardalor.ServerStates.Ok;
            public ServerStateSaveable GetSaveableState(global::Gardalor.ServerStateAccess access) { return null; }
            public void ResetState() { }
            public AppServices.DatabaseInfo GetArchive() => null;
            public global::Gardalor.RealTimeFrameProviding.RealTimeCameraChannel GetRealTimeChannel(Guid channelId) => null;
            public global::Gardalor.RealTimeFrameProviding.RealTimeCameraChannel GetRealTimeChannel(Guid channelId, int channelsCount) => null;
            public IEnumerable<global::Gardalor.RealTimeFrameProviding.RealTimeCameraChannel> GetAllRealTimeChannels() => new global::Gardalor.RealTimeFrameProviding.RealTimeCameraChannel[0];
        }

        private class Reserving : IServerReserving
        {
            public void UpdateServerUnavailableStatus(Guid serverId, bool isAvailable) { }
            public bool IsReservedModeActived => false;
            public IEnumerable<SecChannel> AllReservedChannels => new SecChannel[0];
            public IEnumerable<SecChannel> ChangedReservedChannels => new SecChannel[0];
        }

        private class Licence : ILicenseParametersReader
        {
            public LicParams LicenseParameters { get; set; }
            public LicenseInformation LicenseInformation => null;
        }

        private class ConfigWriter : a010::EventUtilities.ISingleServerConfigWriter
        {
            public Guid GetServerId() { return ServerId; }
            public void SaveConfig(SingleServerConfig config) { }
            public void UpdateSingleServerConfigStorageServerUrl(SingleServerConfig config) { }
        }

        private class Platform : a010::AppEnvironment.IPlatformSettingsProvider
        {
            public a010::AppEnvironment.ServerConfigurationInfo GetCurrentServerConfig() { return new a010::AppEnvironment.ServerConfigurationInfo(); }
        }

        [Fact]
        public void PollerReadsServerInfoFromTheServersOwnProcessorAndClearsItWhenRefused()
        {
            var port = FreePort();
            // The agent and the server read the same stored server config, as on one machine.
            var path = Path.Combine(Path.GetTempPath(), "agent050-" + Guid.NewGuid() + ".xml");
            SingleServerConfigReader.Save(new SingleServerConfig { Config = Config(port) }, path);
            var reader = new SingleServerConfigReader(path);
            var licence = new Licence { LicenseParameters = new LicParams() };
            var host = new a010::AnalystConfiguration.ConfigServiceContainer(reader, new ConfigWriter(),
                new a010::AnalystConfiguration.StorageManager(reader), new a010::AppEnvironment.AppSettings(licence), new Platform());

            // The server's HTTP side for this one request name: 010's serverinfo processor answers it.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/serverinfo/");
            listener.Start();
            var serving = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        var response = new a010::AppEnvironment.RawHttpResponse();
                        var processor = new a010::AnalystConfiguration.ServerInfoRequestProcessor(host, reader, new ServerCore(),
                            new Reserving(), new a010::AppEnvironment.ClientRequestContext(), null);
                        processor.Attach(new a010::AppEnvironment.RawHttpRequest(context.Request.HttpMethod, context.Request.Url), response, null, null);
                        processor.ProcessRequest();
                        context.Response.StatusCode = (int)response.StatusCode;
                        var body = ((MemoryStream)response.OutputStream).ToArray();
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            serving.Start();

            var state = new MonitoringState();
            var poller = new ServerInfoPoller(state, new CachedConfigReader(reader), new MonitoringOptions());
            try
            {
                poller.FetchServerInfo();
                var info = state.BuildWorkstationInfo(ServerId, "Local", "").ServerInfo;
                Assert.Equal("Ok", info.ServerState);
                Assert.Equal("Unknown", info.ServerEdition);
                Assert.True(info.Threads > 0 && info.RamMb > 0 && info.UptimeHours > 0);
                // No licence could be read: the server reports the licence problem.
                Assert.True(info.Problems.LicenseProblem);

                // A licence that disables monitoring: 403, and the agent drops the last reply.
                licence.LicenseParameters = new LicParams { IsMonitoringDisabled = true };
                poller.FetchServerInfo();
                Assert.Null(state.BuildWorkstationInfo(ServerId, "Local", "").ServerInfo);
            }
            finally
            {
                listener.Close();
                serving.Join(5000);
                File.Delete(path);
            }
        }

        /// <summary>The poller asks the running server on the port of its config (the server's client port): 010's processor answers through it.</summary>
        [Fact]
        public void PollerReadsTheRunningServersInfoOnItsPort()
        {
            using (var server = new Tests.NetworkServer.RunningServer())
            {
                var path = Path.Combine(Path.GetTempPath(), "agent050-" + Guid.NewGuid() + ".xml");
                SingleServerConfigReader.Save(new SingleServerConfig { Config = Config(server.ServerPort) }, path);
                var state = new MonitoringState();
                new ServerInfoPoller(state, new CachedConfigReader(new SingleServerConfigReader(path)), new MonitoringOptions()).FetchServerInfo();
                File.Delete(path);
                var info = state.BuildWorkstationInfo(ServerId, "Local", "").ServerInfo;
                Assert.Equal("LicenseError", info.ServerState);   // no key here
                Assert.True(info.Problems.LicenseProblem && info.Threads > 0);
            }
        }

        [Fact]
        public void CollectorSamplesThisMachine()
        {
            var state = new MonitoringState();
            var reader = new FixedReader { Config = Config(1) };
            var collector = new ComputerInfoCollector(state, new SystemInfoSource(), reader, new MonitoringOptions());
            StartOutsideTestContext(collector.Start);

            Assert.True(WaitFor(() => state.BuildWorkstationInfo(ServerId, "", "").ComputerInfo != null));
            var info = state.BuildWorkstationInfo(ServerId, "", "").ComputerInfo;
            Assert.True(info.TotalRamMb > 0);
            Assert.InRange(info.RamMb, 0, info.TotalRamMb);
            Assert.InRange(info.Cpu, 0, 100);
            Assert.NotNull(info.Adapters);
            reader.Config = null; // later runs of the loop stay idle
        }

        [Fact]
        public void PublisherFallsBackToExternalUrlAndMarksLocalUnavailable()
        {
            var closedPort = FreePort();
            using (var receiver = new MonitoringReceiver(FreePort()))
            {
                receiver.Start();
                var config = Config(8080);
                config.MonitoringInfo.ProxySettings.IsProxyServerEnabled = true;
                config.MonitoringInfo.ProxySettings.ProxyServerUrls = new ServerUrls("http://127.0.0.1:" + closedPort, "http://127.0.0.1:" + receiver.Port);
                var state = new MonitoringState();
                state.SetServerInfo(new ServerMonitoringInfo { ServerVersion = "3.1" });
                state.SetComputerInfo(new ComputerInfo { Cpu = 7, TotalRamMb = 1024, Adapters = new List<NetworkAdapterInfo>() });
                var registry = new ReportRegistry();

                StartOutsideTestContext(new MonitoringPublisher(state, new FixedReader { Config = config }, new MonitoringOptions(), registry).Start);

                Assert.True(WaitFor(() => receiver.GetReceived().Count > 0));
                var received = receiver.GetReceived().First();
                Assert.Equal("SaveMonitoringInfo", received.Key);
                var data = JObject.Parse(received.Value);
                Assert.Equal("agent", (string)data["Login"]);
                // SHA-1 of "secret", lower-case hex.
                Assert.Equal("e5e9fa1ba31ecd1ae84f75caaa474f3a663f05f4", (string)data["Password"]);
                Assert.Equal(ServerId, (Guid)data["Data"]["ServerId"]);
                Assert.Equal("127.0.0.1:8080", (string)data["Data"]["ServerUrl"]);
                Assert.Equal("3.1", (string)data["Data"]["ServerInfo"]["ServerVersion"]);
                Assert.Equal(7.0, (double)data["Data"]["ComputerInfo"]["Cpu"]);
                Assert.True(registry.IsNetworkNotAvailable("http://127.0.0.1:" + closedPort));
                config.MonitoringInfo.MonitoringIsEnabled = false; // later runs of the loop stay idle
            }
        }

        [Fact]
        public void ConfigIsCachedAndGatesMonitoring()
        {
            var source = new CountingReader { Result = new SingleServerConfig { Config = Config(8080) } };
            var reader = new CachedConfigReader(source);
            var changes = 0;
            ((IConfigChangeNotifier)reader).ConfigOnServerChanged += () => changes++;

            var first = reader.GetCommonConfig();
            Assert.Same(first, reader.GetCommonConfig());
            Assert.Equal(1, source.Reads);
            Assert.Equal(1, changes);

            // While no settings can be read, every call reads again.
            var empty = new CountingReader();
            var uncached = new CachedConfigReader(empty);
            Assert.Null(uncached.GetCommonConfig());
            Assert.Null(uncached.GetCommonConfig());
            Assert.Equal(2, empty.Reads);

            var enabled = new MonitoringSnapshot(false);
            Assert.True(CachedConfigReader.IsMonitoringActive(first, enabled));
            Assert.False(CachedConfigReader.IsMonitoringActive(null, enabled));
            Assert.False(CachedConfigReader.IsMonitoringActive(first, new MonitoringSnapshot(true)));
            first.MonitoringInfo.ServerForMonitoring.Clear();
            Assert.False(CachedConfigReader.IsMonitoringActive(first, enabled));
            first.MonitoringInfo.ServerForMonitoring.Add(ServerId);
            first.MonitoringInfo.MonitoringIsEnabled = false;
            Assert.False(CachedConfigReader.IsMonitoringActive(first, enabled));
        }
    }
}
