extern alias a010;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using a010::AnalystConfiguration;
using a010::AppEnvironment;
using a010::Gardalor.ClientServer.Videowall;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using MonitoringReceiverStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.AnalystConfiguration
{
    public class StorageHeartbeatTests
    {
        static StorageHeartbeatTests()
        {
            // The storage paths are fixed when first read; they go under a folder of the test.
            AppPaths.DataPath = Path.Combine(Path.GetTempPath(), "gardalor-010-" + Guid.NewGuid().ToString("N"));
        }

        private class Licence : ILicenseParametersReader
        {
            public LicParams LicenseParameters { get; set; } = new LicParams();
            public LicenseInformation LicenseInformation => null;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void StorageServerReportsItsSystemToMonitoringOnItsHeartbeat()
        {
            using (var receiver = new MonitoringReceiver(FreePort()))
            {
                receiver.Start();
                // This server keeps the system's config storage: its id is the storage id, the storage is active.
                var serverId = Guid.NewGuid();
                var config = new CommonConfig("hash") { SuperUser = "root", SuperPass = "pw" };
                config.Servers.Add(new SecServer { Id = serverId, Name = "central", Ip = "127.0.0.1", Port = 8080 });
                config.MonitoringInfo.MonitoringUrl = "http://127.0.0.1:" + receiver.Port;
                config.MonitoringInfo.MonitoringUserName = "mon";
                config.MonitoringInfo.MonitoringPass = "secret";
                var path = Path.Combine(Path.GetTempPath(), "storage010-" + Guid.NewGuid() + ".xml");
                SingleServerConfigReader.Save(new SingleServerConfig { Config = config }, path);
                var reader = new SingleServerConfigReader(path);
                var storage = new StorageManager(reader);
                storage.ConnectStorage(AuthInfo.CreateFromStrings("root", "pw"),
                    new a010::ConfigStorage.StorageProviding.StorageInfo(AuthInfo.CreateFromStrings("root", "pw"), new ServerLocation("http://127.0.0.1:8080", ""), serverId));
                var files = new ConfigurationStore(StoragePaths2.DefaultPaths, ErrorLog.GetLogger("test"));
                files.SaveCommonConfig(config);
                files.KeepStorageStatus(a010::Gardalor.ConfigProviding.StorageStatus.Active);

                var settings = new AppSettings(new Licence());
                var reporter = new MonitoringReporter(new NotificationSettings(), new CloudMonitoringClient());
                var storageReader = new StorageReader(new ServerConnectionTracker(), null, new VideowallLicenseGuard(settings), files, reporter, settings);
                new HeartbeatMonitor(settings, storage, reporter, storageReader).Start();

                for (var i = 0; i < 100 && receiver.GetReceived().Count == 0; i++)
                    Thread.Sleep(100);
                var report = JObject.Parse(receiver.GetReceived().First().Value);
                Assert.Equal("mon", (string)report["Login"]);
                Assert.Equal(config.Id, (Guid)report["Data"]["Id"]);
                File.Delete(path);
            }
        }
    }
}
