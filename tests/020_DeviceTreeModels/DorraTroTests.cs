using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DeviceTreeModels;
using DorraTro;
using DorraTro.Settings.ChannelSettings;
using DorraTro.Settings.GeneralSettings;
using ExternalSystems.Common;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using DorraTro.Client;
using Newtonsoft.Json;
using StandIns.DorraTro;
using Tests.PluginLoading;
using Xunit;

namespace Tests.DorraTro
{
    /// <summary>
    /// The DorraTro plug-ins against the DorraTro stand-in (stubs/DorraTro) on a free loopback port.
    /// </summary>
    public class DorraTroTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static DorraTroGeneralSettings Settings(int port, string password = "pw") => new DorraTroGeneralSettings
        {
            ServerPath = "127.0.0.1", HttpServerPort = port, UserName = "admin", Password = password, PollingPeriodMs = 200
        };

        private static bool WaitFor(Func<bool> done)
        {
            for (var i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            return done();
        }

        [Fact]
        public async Task PluginsForwardTheAccessEventsOfMonitoredDevicesOnce()
        {
            var port = FreePort();
            using (var server = new DorraTroServer(port, "admin", "pw"))
            {
                server.AddRoom("r1", "Entrance", "0");
                server.AddDevice("r1", "n1", "D-100", "Gate A", "z1");
                server.AddDevice("r1", "n2", "D-200", "Gate B", "z2");

                var registry = PluginFolder.Load(null, "009_FrameProviding", "020_DeviceTreeModels", "073_PluginHost");
                Assert.Equal(new[] { typeof(DorraTroRawEvent) }, registry.EventTypes);
                var processor = (EventProcessor)Activator.CreateInstance(Assert.Single(registry.EventProcessorTypes), true);

                // The device tree as monitoring objects: the channel monitors Gate A.
                RestClient session = await new DorraTroClient(Settings(port)).StartSessionAsync(CancellationToken.None);
                var rooms = JsonConvert.DeserializeObject<List<DeviceTreeNode>>(await session.GetStringAsync("api/rooms/withDevices?", CancellationToken.None));
                Assert.Equal("0", rooms[0].ResolveLinkedId());
                Assert.Throws<InvalidOperationException>(() => rooms[0].ToMonitoringObject());
                var devices = rooms[0].Children;
                Assert.Equal(new[] { "z1", "z2" }, devices.Select(d => d.ResolveLinkedId()));
                var monitored = devices.Select(d => d.ToMonitoringObject()).ToList();
                Assert.Equal(new[] { "D-100 Gate A", "D-200 Gate B" }, monitored.Select(m => m.Key + " " + m.Name));
                var channel = new DorraTroChannelSettings();
                channel.EventReceivingSettings.IsObjectFilteringEnabled = true;
                channel.EventReceivingSettings.MonitoringObjects[ExternalSystemObjectTypes.Sites].Add(monitored[0]);

                var now = DateTime.Now;
                now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
                server.AddEvent(now.AddHours(-1), new { event_type = 105, device_id = "D-100", device_name = "Gate A" });
                var first = server.AddEvent(now.AddSeconds(-2), new
                {
                    event_type = 105, event_code = 17, device_id = "D-100", device_name = "Gate A", user_id = "u7", user_name = "Ann Lee",
                    credential = "0042", exit_zone = "Street", enter_zone = "Lobby"
                });
                server.AddEvent(now.AddSeconds(-2), new { event_type = 105, device_id = "D-200", device_name = "Gate B" });

                var events = new List<DorraTroRawEvent>();
                processor.GenerateEvent = (e, alarm) => { lock (events) events.Add((DorraTroRawEvent)e); };
                processor.Initialize(new ContextPair { First = Settings(port), Second = channel });
                Assert.True(WaitFor(() => { lock (events) return events.Count == 1; }));
                Thread.Sleep(600);
                var ann = Assert.Single(events);
                Assert.Equal((first, "D-100", "u7", "Ann Lee", 105, 17), (ann.ExternalEventId, ann.DeviceId, ann.UserId, ann.UserFullName, ann.EventTypeCode, ann.EventTypeNumberCode));
                Assert.Equal(now.AddSeconds(-2).ToUniversalTime(), ann.EventTime);
                var nl = Environment.NewLine;
                Assert.Equal($"DorraTro event. Event type: Fire alarm on{nl}Device: Gate A. Employee: Ann Lee. Access card: 0042.{nl}Event code: 17. {nl}Exit zone: Street. {nl}Entry zone: Lobby.{nl}",
                    ann.GetDescription(null).GetCombinedText());

                // A later event still comes.
                server.AddEvent(now.AddSeconds(1), new { event_type = 105, device_id = "D-100", device_name = "Gate A" });
                Assert.True(WaitFor(() => { lock (events) return events.Count == 2; }));

                // A channel whose settings cannot be read never joins the poller, and its stop leaves it
                // to the others: with the first stopped too, another channel still gets what comes.
                var others = new List<DorraTroRawEvent>();
                var other = (EventProcessor)Activator.CreateInstance(processor.GetType(), true);
                other.GenerateEvent = (e, alarm) => { lock (others) others.Add((DorraTroRawEvent)e); };
                other.Initialize(new ContextPair { First = Settings(port), Second = new DorraTroChannelSettings() });
                var broken = (EventProcessor)Activator.CreateInstance(processor.GetType(), true);
                broken.Initialize(new ContextPair { First = Settings(port), Second = "not settings" });
                broken.Dispose();
                processor.Dispose();
                server.AddEvent(now.AddSeconds(2), new { event_type = 105, device_id = "D-200", device_name = "Gate B" });
                Assert.True(WaitFor(() => { lock (others) return others.Count == 1; }));

                // Stopped: the poller stops with the last channel.
                other.Dispose();
                Thread.Sleep(500);
                var before = server.EventRequests;
                Thread.Sleep(600);
                Assert.Equal(before, server.EventRequests);

                await Assert.ThrowsAsync<UnauthorizedException>(() => new DorraTroClient(Settings(port, "wrong")).StartSessionAsync(CancellationToken.None));
            }
        }
    }
}
