using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Xml.Serialization;
using FluentFTP;
using FtpFileSync;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using Lanviza;
using Lanviza.Settings.ChannelSpecificSettings;
using Lanviza.Settings.GeneralSettings;
using Tests.PluginLoading;
using Xunit;

namespace Tests.Lanviza
{
    /// <summary>
    /// The Lanviza plug-ins against the test FTP server .ci/run starts (127.0.0.1:2121, user lanviza, folder /DATA).
    /// </summary>
    public class LanvizaTests
    {
        private static LanvizaGeneralSettings Ftp(string password = "lanviza") => new LanvizaGeneralSettings
        {
            FtpServerHost = "127.0.0.1", FtpServerPort = 2121, UserName = "lanviza", Password = password, PollingPeriodMs = 200
        };

        private static string FileName(DateTime utc) => "lanviza_" + utc.ToString("yyyy-MM-dd_HH_mm_ss_fff") + ".json";

        private static string Json(int id, DateTime utc, string name, int type) =>
            $"{{\"id_event\":{id},\"date_time\":\"{utc:yyyy-MM-dd HH:mm:ss.fff}\",\"id_object\":5,\"name\":\"{name}\",\"type\":{type},\"message\":\"Forced open\"}}";

        private static void Put(FtpClient client, string name, string json) =>
            client.Upload(Encoding.UTF8.GetBytes(json), "/DATA/" + name, FtpRemoteExists.Overwrite, true);

        [Fact]
        public async Task PluginsRegisterAndForwardFilteredFtpEventsToTheChannel()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "034_FtpFileSync", "057_EventForwarding");
            Assert.Equal(new[] { typeof(LanvizaRawEvent) }, registry.EventTypes);
            var processorType = Assert.Single(registry.EventProcessorTypes);
            Assert.Equal(2, log.Count(l => l.StartsWith("Plug-in registered: Plugins.Integration.Lanviza.PluginName")));

            using (var client = await new FtpConnector(Ftp()).ConnectAsync(CancellationToken.None))
            {
                Assert.True(client.IsConnected);
                // An old file for the cleaner, then two new events: one from a monitored door, one not.
                var now = DateTime.UtcNow;
                var old = FileName(now.AddMinutes(-20));
                Put(client, old, Json(1, now.AddMinutes(-20), "Door 1", 1));

                var events = new List<RawEvent>();
                var processor = (EventProcessor)Activator.CreateInstance(processorType, true);
                processor.GenerateEvent = (e, alarm) => { lock (events) events.Add(e); };
                var channel = new LanvizaChannelSpecificSettings();
                channel.EventReceivingSettings.IsFilteringByObjects = true;
                channel.EventReceivingSettings.DeviceNames.Add("DOOR 1");
                // The channel settings as the server stores them: XML text.
                var text = new StringWriter();
                new XmlSerializer(typeof(LanvizaChannelSpecificSettings)).Serialize(text, channel);
                processor.Initialize(new ContextPair { First = Ftp(), Second = text.ToString() });

                // Named after the poller started: it takes only files newer than its start.
                var started = DateTime.UtcNow;
                Put(client, FileName(started.AddSeconds(1)), Json(16, now, "Gate 9", 4));
                // A file that is no event is skipped; the next one of the same poll still comes.
                Put(client, FileName(started.AddSeconds(1.5)), "{");
                Put(client, FileName(started.AddSeconds(2)), Json(17, now, "Door 1", 4));
                for (var i = 0; i < 200 && (events.Count == 0 || client.FileExists("/DATA/" + old)); i++)
                    Thread.Sleep(100);
                // A channel whose settings cannot be read never joins the poller, and its stop leaves it
                // to the others: with the first stopped too, another channel still gets what comes.
                var others = new List<RawEvent>();
                var other = (EventProcessor)Activator.CreateInstance(processorType, true);
                other.GenerateEvent = (e, alarm) => { lock (others) others.Add(e); };
                other.Initialize(new ContextPair { First = Ftp(), Second = new LanvizaChannelSpecificSettings() });
                var broken = (EventProcessor)Activator.CreateInstance(processorType, true);
                broken.Initialize(new ContextPair { First = Ftp(), Second = "not settings" });
                broken.Dispose();
                processor.Dispose();
                Put(client, FileName(started.AddSeconds(3)), Json(18, now, "Door 1", 4));
                for (var i = 0; i < 100 && others.Count == 0; i++)
                    Thread.Sleep(100);
                Assert.Equal("18", ((LanvizaRawEvent)Assert.Single(others)).EventId);
                other.Dispose();
                // Stopped: a later file is not forwarded.
                Put(client, FileName(started.AddSeconds(4)), Json(19, now, "Door 1", 4));
                Thread.Sleep(1000);

                var raised = (LanvizaRawEvent)Assert.Single(events);
                Assert.Equal(("17", "5", "Door 1", 4, "Forced open"), (raised.EventId, raised.ObjectId, raised.Name, raised.EventTypeCode, raised.Message));
                Assert.False(client.FileExists("/DATA/" + old));
                Assert.Equal("Lanviza event. Event type: Alarm message\r\nDevice: Door 1. Message: Forced open. Device id: 5. Event id: 17. \r\n".Replace("\r\n", Environment.NewLine),
                    raised.GetDescription(null).GetCombinedText());
                raised.EventTypeCode = 3;
                Assert.Contains("Event type: Unknown type. ", raised.GetDescription(null).GetCombinedText());
            }

            await Assert.ThrowsAnyAsync<Exception>(() => new FtpConnector(Ftp("wrong")).ConnectAsync(CancellationToken.None));
        }
    }
}
