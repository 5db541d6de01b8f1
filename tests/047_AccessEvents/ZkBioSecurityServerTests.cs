using System;
using System.Text.RegularExpressions;
using StandIns.ZkBioSecurity;
using Tests.AccessControl;
using Xunit;
using ZkBioSecurity.Settings.ChannelSettings;
using ZkBioSecurity.Settings.GeneralSettings;

namespace Tests.ZkBioSecurity
{
    [Collection("AccessControlServer")]
    public class ZkBioSecurityServerTests
    {
        /// <summary>
        /// The server started with 047 and 060 in Plugins and a channel attaching the ZKBioSecurity event processor
        /// (monitoring Door 2): the processor polls the stand-in with the token, and the Door 2 transaction enters the
        /// server's event flow on that channel once, though the Door 3 one of the same second came first and is not forwarded.
        /// </summary>
        [Fact]
        public void RunningServerForwardsTheMonitoredDoorsTransactionsToTheChannel()
        {
            var port = EventProcessorServer.FreePort();
            using (var zk = new ZkBioSecurityServer(port, "tok-1"))
            {
                var channel = new ZkBioSecurityChannelSettings();
                channel.EventReceivingSettings.IsObjectFilteringEnabled = true;
                channel.EventReceivingSettings.DoorMonitoringList.Add(new ZkBioSecurityMonitoringObject { Name = "Door 2" });
                var general = new ZkBioSecurityGeneralSettings { ServerPath = "127.0.0.1", HttpServerPort = port, AccessToken = "tok-1", PollingPeriodMs = 200 };
                using (var server = EventProcessorServer.Start(new[] { "047_AccessEvents.dll", "060_ZkBioSecurityPlugin.dll" },
                    new Guid("D80274FC-04E0-41BC-B3D4-051130F8707D"), general, channel, out var channelId))
                {
                    for (var i = 0; i < 300 && zk.Requests == 0; i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.True(zk.Requests > 0, server.Log);
                    var now = DateTime.Now;
                    now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)).AddSeconds(1);
                    zk.AddTransaction(now, new { name = "Bob", devName = "Panel B", doorName = "Door 3", readerName = "Reader 3", eventNo = 0, eventLevel = "0" });
                    zk.AddTransaction(now, new { name = "Ann", devName = "Panel A", doorName = "Door 2", readerName = "Reader 2", eventNo = 0, eventLevel = "0" });
                    var line = "Plug-in event ZkBioSecurityRawEvent on channel " + channelId;
                    Assert.True(server.WaitForLog(line, 30), zk.Requests + " requests\n" + server.Log);
                    System.Threading.Thread.Sleep(1000);
                    Assert.Single(Regex.Matches(server.Log, Regex.Escape(line)));
                }
            }
        }
    }
}
