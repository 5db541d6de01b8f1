extern alias a010;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using a010::AnalystConfiguration;
using AppEnvironment;
using a010::AppEnvironment;
using Gardalor.Config;
using a010::Gardalor.Config;
using MonitoringReceiverStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.AnalystConfiguration
{
    public class MonitoringReportTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void ServersUnderMonitoringAreReportedWithTheirEnabledCameras()
        {
            using (var receiver = new MonitoringReceiver(FreePort()))
            {
                receiver.Start();
                var config = new CommonConfig("hash");
                var server = new SecServer { Id = Guid.NewGuid(), Name = "srv1", Ip = "127.0.0.1", Port = 8080 };
                config.Servers.Add(server);
                var camera = new SecChannel { Id = Guid.NewGuid(), Name = "Gate", Ip = "10.0.0.7" };
                var disabled = new SecChannel { Id = Guid.NewGuid(), Name = "Off", IsDisabled = true };
                config.ChannelsConfig.AddChannel(null, camera);
                config.ChannelsConfig.AddChannel(null, disabled);
                config.ChannelsBindings[camera.Id] = new ChannelBindings { ServerId = server.Id };
                config.ChannelsBindings[disabled.Id] = new ChannelBindings { ServerId = server.Id };
                config.MonitoringInfo.MonitoringUrl = "http://127.0.0.1:" + receiver.Port;
                config.MonitoringInfo.MonitoringIsEnabled = true;
                config.MonitoringInfo.ServerForMonitoring.Add(server.Id);
                config.MonitoringInfo.MonitoringUserName = "mon";
                config.MonitoringInfo.MonitoringPass = "secret";

                var reporter = new MonitoringReporter(new NotificationSettings(), new CloudMonitoringClient());
                Assert.True(reporter.ValidateConfigAsync(config).Wait(10000) && reporter.ValidateConfigAsync(config).Result);

                var received = receiver.GetReceived().First();
                Assert.Equal("api/SaveMonitoringServers", received.Key);
                var data = JObject.Parse(received.Value);
                Assert.Equal("mon", (string)data["Login"]);
                Assert.Equal("e5e9fa1ba31ecd1ae84f75caaa474f3a663f05f4", (string)data["Password"]);
                var reported = data["Data"]["List"].Single();
                Assert.Equal("srv1", (string)reported["Name"]);
                Assert.Equal("Gate", (string)reported["CameraInfos"].Single()["Name"]);
            }
        }
    }
}
