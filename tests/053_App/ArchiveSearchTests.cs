extern alias app053;
extern alias rp055;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using app053::App.Archiving;
using app053::AppServices;
using GeneralConfigParamsReader = app053::Gardalor.Config.GeneralConfigParamsReader;
using ChannelsConfigReader = app053::App.Archiving.ChannelsConfigReader;
using MultiServerConfigReader = app053::App.Archiving.MultiServerConfigReader;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Events;
using Gardalor.Network;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using rq = rp055::ServerCore;

namespace Tests.ClientServiceLayer
{
    /// <summary>A special event type the client's tree lists (its own table, shown under the server's events).</summary>
    [Guid("6c1f3d52-8a0e-4d7b-9a55-0b6c3f1e2a71"), EventSaveable(Gardalor.RealTimeFrameProviding.EventSaveMode.Special, "H053_DOOR"), EventTreePath("EventTree.Server"), EventLocalizedName("Door opened")]
    [Serializable]
    public class DoorOpenedEvent : RawEvent
    {
    }

    /// <summary>
    /// The client's archive search (053 ArchiveSearchService, made by its ChannelProcessorFactory over the
    /// client's config manager) against two loopback archive servers answering as 055's
    /// SpecialEventsRequestProcessor / UnifiedLogEventsRequestProcessor do behind the licence check: the
    /// events of the asked channels, up to the asked limit; the running server's refusal is in
    /// RunningServerClientTests.
    /// </summary>
    [Collection("053 client session")]
    public class ArchiveSearchTests
    {
        private sealed class ArchiveServer : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly ConcurrentQueue<rq.ServerRequest> Requests = new ConcurrentQueue<rq.ServerRequest>();
            public readonly List<CoreEvent> Events = new List<CoreEvent>();
            public bool Refuse;

            public ArchiveServer()
            {
                _listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            /// <summary>The events of the asked channels in the main archive (the reserve archive holds none here).</summary>
            private IEnumerable<CoreEvent> Of(SelectedItems<Guid> channels, int limit, ArchiveTypes archive) =>
                Events.Where(e => archive == ArchiveTypes.Main && (channels.All || channels.Items.Contains(e.ChannelId))).Take(limit);

            private void Serve()
            {
                try
                {
                    while (true)
                        using (var client = _listener.AcceptTcpClient())
                        {
                            object request;
                            RequestFraming.TryReadObject(client.GetStream(), out request);
                            Requests.Enqueue((rq.ServerRequest)request);
                            if (Refuse)
                                RequestFraming.WriteObject(client.GetStream(), new Exception("License error"));
                            else if (request is rq.SpecialEventsRequest special)
                                RequestFraming.WriteObject(client.GetStream(), new FindSpecialEventsResult(null, Of(special.Options.SelectedChannels, special.Options.Limit, special.Options.ArchiveType).ToArray()));
                            else if (request is rq.UnifiedLogEventsRequest log)
                                RequestFraming.WriteObject(client.GetStream(), new FindUnifiedLogEventsResult(null, Of(log.Options.SelectedChannels, log.Options.Limit, log.Options.ArchiveType).ToArray()));
                            RequestFraming.WriteEnd(client.GetStream());
                        }
                }
                catch (Exception)
                {
                }
            }

            public void Dispose() => _listener.Stop();
        }

        private sealed class Stopped : IClock
        {
            public bool IsSynchronized() => false;
            public bool IsServerSynchronized(string serverUrl) => false;
        }

        internal sealed class NoPlayback : IArchiveFramesReceiverFactory, IConnectionPool
        {
        }

        private static readonly DateTime T0 = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);

        private static CoreEvent At(Guid channel, int minute) =>
            CoreEvent.CreateChannelEvent(channel, new DoorOpenedEvent { EventTime = T0.AddMinutes(minute), Comment = "door " + minute }, null);

        /// <summary>Servers A (channel a) and B (channels b, c, analyst on c); B also keeps the reserve archive.</summary>
        private static app053::DeviceTypes.IArchiveSearch Search(ArchiveServer a, ArchiveServer b, Guid chA, Guid chB, Guid chC, Guid analyst, out ArchiveServerStore store)
        {
            var config = new CommonConfig { Id = Guid.NewGuid() };
            Guid idA = Guid.NewGuid(), idB = Guid.NewGuid();
            config.Servers.Add(new SecServer { Id = idA, Name = "A", Ip = "127.0.0.1", Port = a.Port });
            config.Servers.Add(new SecServer { Id = idB, Name = "B", Ip = "127.0.0.1", Port = b.Port });
            foreach (var ch in new[] { Tuple.Create(chA, idA), Tuple.Create(chB, idB), Tuple.Create(chC, idB) })
            {
                var channel = new SecChannel { Id = ch.Item1, Name = "Cam", Ip = "10.0.0.1" };
                if (ch.Item1 == chC)
                    channel.AttachedAnalysts.Add(analyst);
                config.ChannelsConfig.AddChannel(null, channel);
                config.ChannelsBindings[ch.Item1] = new ChannelBindings { ServerId = ch.Item2 };
            }
            var manager = new CommonConfigManager(null, null);
            manager.SetCommonConfig(config);
            store = new ArchiveServerStore();
            store.SetArchiveServer(idB, new ArchiveServerInfo { AvailableArchiveTypes = new List<ArchiveTypes> { ArchiveTypes.Main, ArchiveTypes.Reserved } });
            var none = new NoPlayback();
            return new ChannelProcessorFactory(store, none, none, new ChannelsConfigReader(manager), new MultiServerConfigReader(manager),
                new GeneralConfigParamsReader(manager), new Stopped()).Create();
        }

        private static SpecialEventsSelector Special(SelectedItemsStrict<Guid> channels, int offset, int count, bool fromBegin = true) =>
            new SpecialEventsSelector(channels, Guid.Empty, SelectedItems<EventCategories>.CreateAll(), T0, T0.AddHours(1), fromBegin, offset, count, null);

        [Fact]
        public void ArchiveSearch_SpecialEventsUnifiedLogChannelsAndTypes()
        {
            Guid chA = Guid.NewGuid(), chB = Guid.NewGuid(), chC = Guid.NewGuid(), analyst = Guid.NewGuid();
            using (var a = new ArchiveServer())
            using (var b = new ArchiveServer())
            {
                AppSession.Start(new ClientSession("http://127.0.0.1:" + a.Port, AuthInfo.CreateFromStrings("op", "pw")));
                a.Events.AddRange(new[] { At(chA, 1), At(chA, 4) });
                b.Events.AddRange(new[] { At(chB, 2), At(chC, 3) });
                var search = Search(a, b, chA, chB, chC, analyst, out _);

                // Special events of a and b: each server asked from 0 to offset + count (B in its main and reserve
                // archive, as it lists both), the results merged in time order, then the offset and count applied.
                var found = search.FindSpecialEvents(Special(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { chA, chB }), 1, 2));
                Assert.Equal(new[] { 2, 4 }, found.Events.Select(e => (int)(e.RawEvent.EventTime - T0).TotalMinutes).ToArray());
                var asked = a.Requests.Concat(b.Requests).Cast<rq.SpecialEventsRequest>().ToList();
                Assert.Equal(new[] { ArchiveTypes.Main, ArchiveTypes.Main, ArchiveTypes.Reserved }, asked.Select(r => r.Options.ArchiveType).OrderBy(t => t).ToArray());
                Assert.All(asked, r => Assert.Equal(3, r.Options.Limit));
                Assert.All(asked, r => Assert.Equal("op", r.AuthInfo.UserName));

                // Backwards: the latest first.
                found = search.FindSpecialEvents(Special(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { chA, chB }), 0, 10, false));
                Assert.Equal(new[] { 4, 2, 1 }, found.Events.Select(e => (int)(e.RawEvent.EventTime - T0).TotalMinutes).ToArray());
                // No channel filter: every server, every channel.
                Assert.Equal(4, search.FindSpecialEvents(Special(null, 0, 10)).Events.Length);

                // The unified log of b and c: only B asked (twice, main and reserve), with its own channels; merged.
                while (b.Requests.TryDequeue(out _)) { }
                int askedOfA = a.Requests.Count;
                var labels = new LabelsSearchSelector(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { chB, chC }), SelectedItems<EventCategories>.CreateAll(),
                    SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { typeof(DoorOpenedEvent).GUID }), T0, T0.AddHours(1), SelectedItems<EventInitiatorTypes>.CreateAll(),
                    SelectedItems<Guid>.CreateAll(), true, 0, 10, null);
                var log = search.FindUnifiedLogEventsAsync(labels).Result;
                Assert.Equal(new[] { chB, chC }, log.EventsWithInitiator.Select(e => e.ChannelId).ToArray());
                Assert.Equal(askedOfA, a.Requests.Count);
                Assert.All(b.Requests.Cast<rq.UnifiedLogEventsRequest>(), r => Assert.Equal(new[] { chB, chC }, r.Options.SelectedChannels.Items.ToArray()));

                // Channels: all, or those with the analyst attached; event types: the special door event listed
                // for the special-event search (on demand), not for the unified log.
                Assert.Equal(3, search.GetChannels(null).Count);
                Assert.Equal(chC, Assert.Single(search.GetChannels(analyst)).Id);
                Assert.Contains(search.GetEventDescriptions(true, true), d => d.Id == typeof(DoorOpenedEvent).GUID && d.Name == "Door opened");
                Assert.DoesNotContain(search.GetEventDescriptions(false, true), d => d.Id == typeof(DoorOpenedEvent).GUID);
            }
        }

        [Fact]
        public void ArchiveSearch_EmptySelectionsAndRefusingServers()
        {
            Guid chA = Guid.NewGuid(), chB = Guid.NewGuid(), chC = Guid.NewGuid();
            using (var a = new ArchiveServer())
            using (var b = new ArchiveServer())
            {
                AppSession.Start(new ClientSession("http://127.0.0.1:" + a.Port, AuthInfo.CreateFromStrings("op", "pw")));
                a.Events.Add(At(chA, 1));
                b.Events.Add(At(chB, 2));
                var search = Search(a, b, chA, chB, chC, Guid.NewGuid(), out _);

                // No channel or no event category selected: empty, no server asked.
                Assert.Empty(search.FindSpecialEvents(Special(SelectedItemsStrict<Guid>.CreateStrictNothing(), 0, 10)).Events);
                Assert.Empty(search.FindSpecialEvents(new SpecialEventsSelector(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { chA }), Guid.Empty,
                    SelectedItems<EventCategories>.CreateNothing(), T0, T0.AddHours(1), true, 0, 10, null)).Events);
                Assert.Empty(a.Requests.Concat(b.Requests));

                // A refuses (as without a licence): B's events are still given; on all servers, A is asked too.
                a.Refuse = true;
                var found = search.FindSpecialEventsOnAllServers(Special(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { chA, chB }), 0, 10));
                Assert.Equal(chB, Assert.Single(found.Events).ChannelId);
                Assert.Single(a.Requests);
            }
        }
    }
}
