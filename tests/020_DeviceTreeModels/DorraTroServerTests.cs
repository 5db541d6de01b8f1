using System;
using System.Text.RegularExpressions;
using DorraTro.Settings.ChannelSettings;
using DorraTro.Settings.GeneralSettings;
using ExternalSystems.Common;
using ExternalSystems.Common.Events;
using StandIns.DorraTro;
using Tests.AccessControl;
using Xunit;

namespace Tests.DorraTro
{
    [Collection("AccessControlServer")]
    public class DorraTroServerTests
    {
        /// <summary>
        /// The server started with 009, 020 and 073 in Plugins and a channel attaching the DorraTro event processor
        /// (monitoring device D-100): the processor logs in to the stand-in and polls its events, and the D-100
        /// access event enters the server's event flow on that channel once; the D-200 one does not.
        /// </summary>
        [Fact]
        public void RunningServerForwardsTheMonitoredDevicesAccessEventsToTheChannel()
        {
            var port = EventProcessorServer.FreePort();
            using (var dorraTro = new DorraTroServer(port, "admin", "pw"))
            {
                dorraTro.AddRoom("r1", "Entrance", "0");
                dorraTro.AddDevice("r1", "n1", "D-100", "Gate A", "z1");
                dorraTro.AddDevice("r1", "n2", "D-200", "Gate B", "z2");
                var channel = new DorraTroChannelSettings();
                channel.EventReceivingSettings.IsObjectFilteringEnabled = true;
                channel.EventReceivingSettings.MonitoringObjects[ExternalSystemObjectTypes.Sites].Add(new MonitoringObject { Key = "D-100", Name = "Gate A" });
                var general = new DorraTroGeneralSettings { ServerPath = "127.0.0.1", HttpServerPort = port, UserName = "admin", Password = "pw", PollingPeriodMs = 200 };
                using (var server = EventProcessorServer.Start(new[] { "009_FrameProviding.dll", "020_DeviceTreeModels.dll", "073_PluginHost.dll" },
                    new Guid("60177BAA-8E9E-4038-943A-2789B2FDB126"), general, channel, out var channelId))
                {
                    for (var i = 0; i < 300 && dorraTro.EventRequests == 0; i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.True(dorraTro.EventRequests > 0, server.Log);
                    var now = DateTime.Now;
                    now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)).AddSeconds(1);
                    dorraTro.AddEvent(now, new { event_type = 105, device_id = "D-200", device_name = "Gate B" });
                    dorraTro.AddEvent(now, new { event_type = 105, device_id = "D-100", device_name = "Gate A", user_name = "Ann Lee" });
                    var line = "Plug-in event DorraTroRawEvent on channel " + channelId;
                    Assert.True(server.WaitForLog(line, 30), server.Log);
                    System.Threading.Thread.Sleep(1000);
                    Assert.Single(Regex.Matches(server.Log, Regex.Escape(line)));
                    server.Dispose();   // the server's stop stops the channel's event processor
                    Assert.Contains("Event processor ChannelEventPlugin stopped", server.Log);
                }
            }
        }
    }
}
