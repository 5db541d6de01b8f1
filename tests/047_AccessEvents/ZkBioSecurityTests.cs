using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using AccessEvents;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using StandIns.ZkBioSecurity;
using Tests.PluginLoading;
using Xunit;
using ZkBioSecurity;
using ZkBioSecurity.Settings.ChannelSettings;
using ZkBioSecurity.Settings.GeneralSettings;

namespace Tests.ZkBioSecurity
{
    /// <summary>
    /// The ZKBioSecurity plug-ins against the ZKBioSecurity stand-in (stubs/ZkBioSecurity) on a free loopback port.
    /// </summary>
    public class ZkBioSecurityTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static ZkBioSecurityGeneralSettings Settings(int port, string token = "tok-1") => new ZkBioSecurityGeneralSettings
        {
            ServerPath = "127.0.0.1", HttpServerPort = port, AccessToken = token, PollingPeriodMs = 200
        };

        private static bool WaitFor(Func<bool> done)
        {
            for (var i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            return done();
        }

        [Fact]
        public async Task PluginsPollTheServerOnceAndForwardMonitoredTransactionsWithoutRepeats()
        {
            var port = FreePort();
            using (var server = new ZkBioSecurityServer(port, "tok-1"))
            {
                var registry = PluginFolder.Load(null, "047_AccessEvents", "060_ZkBioSecurityPlugin");
                Assert.Equal(new[] { typeof(ZkBioSecurityRawEvent) }, registry.EventTypes);
                var processorType = Assert.Single(registry.EventProcessorTypes);

                var now = DateTime.Now;
                now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
                server.AddTransaction(now.AddHours(-1), new { name = "Old", doorName = "Door 2", eventNo = 0, eventLevel = "0" });
                var first = server.AddTransaction(now.AddSeconds(-2), new
                {
                    pin = "7", name = "Ann", lastName = "Lee", areaName = "Hall", eventPointName = "Door 2-1", devName = "Panel A",
                    doorName = "Door 2", readerName = "Reader 2", eventNo = 0, eventLevel = "1"
                });
                server.AddTransaction(now.AddSeconds(-3), new { name = "Bob", devName = "Panel A", doorName = "Door 1", readerName = "Reader 1", eventNo = 0, eventLevel = "0" });
                server.AddTransaction(now.AddSeconds(-1), new { name = "Cy", devName = "Panel B", doorName = "Door 3", readerName = "Reader 9", eventNo = 0, eventLevel = "0" });

                // Two channels with equal general settings: one watches Door 2 and Reader 9, the other everything.
                var channel = new ZkBioSecurityChannelSettings();
                channel.EventReceivingSettings.IsObjectFilteringEnabled = true;
                channel.EventReceivingSettings.DoorMonitoringList.Add(new ZkBioSecurityMonitoringObject { Name = "Door 2" });
                channel.EventReceivingSettings.ReaderMonitoringList.Add(new ZkBioSecurityMonitoringObject { Name = "Reader 9" });
                var events = new List<ZkBioSecurityRawEvent>();
                var all = new List<RawEvent>();
                var processor = (EventProcessor)Activator.CreateInstance(processorType, true);
                var other = (EventProcessor)Activator.CreateInstance(processorType, true);
                processor.GenerateEvent = (e, alarm) => { lock (events) events.Add((ZkBioSecurityRawEvent)e); };
                other.GenerateEvent = (e, alarm) => { lock (all) all.Add(e); };
                processor.Initialize(new ContextPair { First = Settings(port), Second = channel });
                other.Initialize(new ContextPair { First = Settings(port), Second = new ZkBioSecurityChannelSettings() });

                Assert.True(WaitFor(() => { lock (events) return events.Count == 2; }));
                Thread.Sleep(600);
                Assert.Equal(new[] { "Ann", "Cy" }, events.Select(e => e.Name));
                Assert.Equal(3, all.Count);
                // One poller for both: about 5 polls a second, not 10.
                var before = server.Requests;
                Thread.Sleep(1000);
                Assert.InRange(server.Requests - before, 1, 7);

                var ann = events[0];
                Assert.Equal((first, "7", "Panel A", "Door 2", "Reader 2", 1, 0), (ann.EventId, ann.Pin, ann.DeviceName, ann.DoorName, ann.ReaderName, ann.EventLevel, ann.EventNumber));
                Assert.Equal(now.AddSeconds(-2).ToUniversalTime(), ann.EventTime);
                var nl = Environment.NewLine;
                Assert.Equal($"ZKBioSecurity event. Event: Normal verify open{nl}Area: Hall. Event point: Door 2-1. User: Ann Lee. \nDevice: Panel A. Door: Door 2. Reader: Reader 2. {nl}",
                    ann.GetDescription(null).GetCombinedText());

                // A later transaction still comes, once.
                server.AddTransaction(now.AddSeconds(1), new { name = "Dee", doorName = "Door 2", eventNo = 0, eventLevel = "0" });
                Assert.True(WaitFor(() => { lock (events) return events.Count == 3; }));

                // A channel whose settings cannot be read never joins the poller, and its stop leaves it
                // to the others: with the first stopped too, the other channel still gets what comes.
                var broken = (EventProcessor)Activator.CreateInstance(processorType, true);
                broken.Initialize(new ContextPair { First = Settings(port), Second = "not settings" });
                broken.Dispose();
                processor.Dispose();
                server.AddTransaction(now.AddSeconds(2), new { name = "Eve", doorName = "Door 5", eventNo = 0, eventLevel = "0" });
                Assert.True(WaitFor(() => { lock (all) return all.Count == 5; }));

                // Stopped: the last consumer stops the poller.
                other.Dispose();
                Thread.Sleep(500);
                before = server.Requests;
                Thread.Sleep(600);
                Assert.Equal(before, server.Requests);
                Assert.Equal(3, events.Count);

                await Assert.ThrowsAsync<RestCallException>(() => new ConnectionManager(Settings(port, "wrong")).CreateClientAsync(CancellationToken.None));
            }
        }
    }
}
