using System;
using System.Text.RegularExpressions;
using StandIns.BioStar;
using Tests.AccessControl;
using Torvinix.Biostar2.Settings;
using Torvinix.Biostar2.Settings.ChannelSettings;
using Xunit;

namespace Tests.BioStar
{
    [Collection("AccessControlServer")]
    public class BioStarServerTests
    {
        /// <summary>
        /// The server started with 071 and 032 in Plugins and a channel attaching the BioStar event processor: the
        /// processor logs in to the stand-in, opens its event stream, and the monitored device's access event
        /// enters the server's event flow on that channel; the other device's does not.
        /// </summary>
        [Fact]
        public void RunningServerForwardsTheStandInsMonitoredAccessEventsToTheChannel()
        {
            var port = EventProcessorServer.FreePort();
            using (var biostar = new BioStarServer(port, "admin", "secret"))
            {
                biostar.AddDevice("541", "Entrance", "2", "Lobby");
                biostar.AddDevice("542", "Garage", "3", "Basement");
                biostar.AddDoor("7", "Main door", "4", "Front");
                var channel = new BiostarChannelSettings();
                channel.EventReceivingSettings.IsObjectFilteringEnabled = true;
                channel.EventReceivingSettings.DeviceMonitoringList.Add(new BiostarMonitoringObject { Id = "541", Name = "Entrance" });
                var general = new BiostarGeneralSettings { ServerPath = "127.0.0.1", HttpServerPort = port, UserName = "admin", Password = "secret" };
                using (var server = EventProcessorServer.Start(new[] { "071_BioStar.dll", "032_EventBridge.dll", "protobuf-net.dll", "protobuf-net.Core.dll" },
                    new Guid("0538DFDB-F056-48B0-8F73-884E9165CB13"), general, channel, out var channelId))
                {
                    Assert.True(biostar.WaitForEventStream(TimeSpan.FromSeconds(60)), server.Log);
                    biostar.SendEvent("4865", "Identify success", "542", new[] { "7" }, "13", "Bob", "1", "All Users");
                    biostar.SendEvent("6401", "Access denied", "541", new[] { "7" }, "12", "Alice", "1", "All Users");
                    var line = "Plug-in event BiostarRawEvent on channel " + channelId;
                    Assert.True(server.WaitForLog(line, 30), server.Log);
                    System.Threading.Thread.Sleep(500);
                    Assert.Single(Regex.Matches(server.Log, Regex.Escape(line)));
                }
            }
        }
    }
}
