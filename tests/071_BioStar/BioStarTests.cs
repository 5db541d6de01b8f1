using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BioStar.Rest.Models;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using StandIns.BioStar;
using Tests.PluginLoading;
using Torvinix.Biostar2;
using Torvinix.Biostar2.Settings;
using Torvinix.Biostar2.Settings.ChannelSettings;
using Xunit;

namespace Tests.BioStar
{
    /// <summary>
    /// The BioStar plug-ins against the BioStar 2 stand-in (stubs/BioStar) on a free loopback port.
    /// </summary>
    public class BioStarTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static BiostarGeneralSettings Settings(int port, string password = "secret") => new BiostarGeneralSettings
        {
            ServerPath = "127.0.0.1", HttpServerPort = port, UserName = "admin", Password = password
        };

        private static bool WaitFor(Func<bool> done)
        {
            for (var i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            return done();
        }

        [Fact]
        public async Task PluginsForwardTheMonitoredAccessEventsOfTheServerStream()
        {
            var port = FreePort();
            using (var server = new BioStarServer(port, "admin", "secret"))
            {
                server.AddDevice("541", "Entrance", "2", "Lobby");
                server.AddDevice("542", "Garage", "3", "Basement");
                server.AddDoor("7", "Main door", "4", "Front");
                server.AddDoor("8", "Gate", "4", "Front");

                var registry = PluginFolder.Load(null, "071_BioStar", "032_EventBridge");
                Assert.Equal(new[] { typeof(BiostarRawEvent) }, registry.EventTypes);
                var processor = (EventProcessor)Activator.CreateInstance(Assert.Single(registry.EventProcessorTypes), true);
                var events = new List<BiostarRawEvent>();
                processor.GenerateEvent = (e, alarm) => { lock (events) events.Add((BiostarRawEvent)e); };
                var channel = new BiostarChannelSettings();
                channel.EventReceivingSettings.IsObjectFilteringEnabled = true;
                channel.EventReceivingSettings.DeviceMonitoringList.Add(new BiostarMonitoringObject { Id = "541", Name = "Entrance" });
                channel.EventReceivingSettings.DoorMonitoringList.Add(new BiostarMonitoringObject { Id = "8", Name = "Gate" });
                processor.Initialize(new ContextPair { First = Settings(port), Second = channel });

                // Logged in, socket authenticated, events started.
                Assert.True(server.WaitForEventStream(TimeSpan.FromSeconds(10)));
                Assert.Equal(1, server.OpenSessions);
                server.SendEvent("6401", "Access denied", "541", new[] { "7" }, "12", "Alice", "1", "All Users");
                server.SendEvent("4865", "Identify success", "542", new[] { "7" }, "13", "Bob", "1", "All Users");
                server.SendEvent("4865", "Identify success", "542", new[] { "8" }, "13", "Bob", "1", "All Users");
                Assert.True(WaitFor(() => { lock (events) return events.Count == 2; }));
                Thread.Sleep(300);

                Assert.Equal(new[] { "Entrance", "Garage" }, events.Select(e => e.DeviceName));
                var first = events[0];
                Assert.Equal((6401, "Access denied", "541", "7", "Main door", "12", "Alice", "1", "All Users"),
                    (first.EventTypeCode, first.EventTypeDescription, first.DeviceId, first.DoorId, first.DoorName, first.UserId, first.UserName, first.UserGroupId, first.UserGroupName));
                Assert.Equal("Event time. Event: Access denied access group\r\nUser: Alice. Door: Main door. Device: Entrance. \r\n".Replace("\r\n", Environment.NewLine),
                    first.GetDescription(null).GetCombinedText());

                // The server drops the stream: the client logs in again and the events go on.
                var opened = server.StreamsOpened;
                server.CloseEventSockets();
                Assert.True(WaitFor(() => server.StreamsOpened > opened) && server.WaitForEventStream(TimeSpan.FromSeconds(10)));
                server.SendEvent("6401", "Access denied", "541", new string[0], "12", "Alice", "1", "All Users");
                Assert.True(WaitFor(() => { lock (events) return events.Count == 3; }));

                // A channel whose settings cannot be read never joins the stream, and its stop leaves it
                // to the others: with the first stopped too, another channel still gets what comes.
                var others = new List<BiostarRawEvent>();
                var other = (EventProcessor)Activator.CreateInstance(processor.GetType(), true);
                other.GenerateEvent = (e, alarm) => { lock (others) others.Add((BiostarRawEvent)e); };
                other.Initialize(new ContextPair { First = Settings(port), Second = new BiostarChannelSettings() });
                var broken = (EventProcessor)Activator.CreateInstance(processor.GetType(), true);
                broken.Initialize(new ContextPair { First = Settings(port), Second = "not settings" });
                broken.Dispose();
                processor.Dispose();
                server.SendEvent("4865", "Identify success", "542", new[] { "8" }, "13", "Bob", "1", "All Users");
                Assert.True(WaitFor(() => { lock (others) return others.Count == 1; }));

                // Stopped: the socket closes and the session is logged out.
                other.Dispose();
                Assert.True(WaitFor(() => server.OpenSessions == 0));

                // Inventory of devices and doors, in a session of its own.
                var session = await new BiostarWebSocketClient(Settings(port)).EstablishAsync(CancellationToken.None);
                var access = new AccessClient(new RestClient(Settings(port).BaseHttpUrl, session.SessionKey));
                Assert.Equal(new[] { "2", "3" }, (await access.GetDevicesAsync()).Select(d => d.ResolveGroupId()));
                Assert.Equal(new[] { "4", "4" }, (await access.GetDoorsAsync()).Select(d => d.ResolveGroupId()));
                Assert.Equal(new[] { "0", "1", "1" }, (await access.GetDeviceGroupsAsync()).Select(g => g.ResolveGroupKey()));
                Assert.Equal(new[] { "0", "1" }, (await access.GetDoorGroupsAsync()).Select(g => g.ResolveGroupKey()));
                var filter = await access.GetAccessSnapshotAsync();
                Assert.Equal(new[] { "2", "3" }, filter.GetDevices().Select(d => d.ResolveGroupId()));
                Assert.Equal(new[] { "0", "1", "1" }, filter.GetDeviceGroups().Select(g => g.ResolveGroupKey()));
                Assert.Equal(new[] { "4", "4" }, filter.GetDoors().Select(d => d.ResolveGroupId()));
                Assert.Equal(new[] { "0", "1" }, filter.GetDoorGroups().Select(g => g.ResolveGroupKey()));
                session.Dispose();

                await Assert.ThrowsAnyAsync<Exception>(() => new BiostarWebSocketClient(Settings(port, "wrong")).EstablishAsync(CancellationToken.None));
                await Assert.ThrowsAnyAsync<Exception>(() => new RestClient(Settings(port).BaseHttpUrl, session.SessionKey).LookupAsync("/api/devices"));
            }
        }

        [Fact]
        public async Task ASessionWhoseServerWentAwayIsStillDisposed()
        {
            PluginFolder.Load(null, "071_BioStar", "032_EventBridge");
            var port = FreePort();
            WebSocketSession session;
            using (var server = new BioStarServer(port, "admin", "secret"))
                session = await new BiostarWebSocketClient(Settings(port)).EstablishAsync(CancellationToken.None);
            var disposed = false;
            session.Disposed += (s, e) => disposed = true;
            try { session.Dispose(); } catch (Exception) { }
            Assert.True(disposed);
        }
    }
}
