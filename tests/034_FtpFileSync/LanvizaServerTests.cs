using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using FluentFTP;
using FtpFileSync;
using Lanviza.Settings.ChannelSpecificSettings;
using Lanviza.Settings.GeneralSettings;
using Tests.AccessControl;
using Xunit;

namespace Tests.Lanviza
{
    [Collection("AccessControlServer")]
    public class LanvizaServerTests
    {
        /// <summary>
        /// The server started with 034 and 057 in Plugins and a channel attaching the Lanviza event processor
        /// (filter: device name Door 1): files put in /DATA of the FTP server (127.0.0.1:2121) after it started
        /// are polled, and the Door 1 event enters the server's event flow on that channel; the Gate 9 one does not.
        /// </summary>
        [Fact]
        public void RunningServerForwardsTheFilteredFtpEventsToTheChannel()
        {
            var general = new LanvizaGeneralSettings { FtpServerHost = "127.0.0.1", FtpServerPort = 2121, UserName = "lanviza", Password = "lanviza", PollingPeriodMs = 200 };
            var channel = new LanvizaChannelSpecificSettings();
            channel.EventReceivingSettings.IsFilteringByObjects = true;
            channel.EventReceivingSettings.DeviceNames.Add("Door 1");
            using (var server = EventProcessorServer.Start(new[] { "034_FtpFileSync.dll", "057_EventForwarding.dll", "FluentFTP.dll" },
                new Guid("3C2C4E88-48C3-4B5C-A9F5-2FF8954AD928"), general, channel, out var channelId))
            using (var client = new FtpConnector(general).ConnectAsync(CancellationToken.None).Result)
            {
                Assert.True(server.WaitForLog("Event processor LanvizaEventProcessor started", 30), server.Log);
                Thread.Sleep(1000);
                var now = DateTime.UtcNow;
                foreach (var (second, id, name) in new[] { (1, 31, "Gate 9"), (2, 32, "Door 1") })
                    client.Upload(Encoding.UTF8.GetBytes($"{{\"id_event\":{id},\"date_time\":\"{now:yyyy-MM-dd HH:mm:ss.fff}\",\"id_object\":5,\"name\":\"{name}\",\"type\":4,\"message\":\"Forced open\"}}"),
                        "/DATA/lanviza_" + now.AddSeconds(second).ToString("yyyy-MM-dd_HH_mm_ss_fff") + ".json", FtpRemoteExists.Overwrite, true);
                var line = "Plug-in event LanvizaRawEvent on channel " + channelId;
                Assert.True(server.WaitForLog(line, 30), server.Log);
                Thread.Sleep(1000);
                Assert.Single(Regex.Matches(server.Log, Regex.Escape(line)));
            }
        }
    }
}
