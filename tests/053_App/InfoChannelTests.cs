extern alias app053;
extern alias rp055;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using app053::App.Archiving;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Events;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using rq = rp055::ServerCore;

namespace Tests.ClientServiceLayer
{
    /// <summary>
    /// The client's info channel (053 InfoChannel) against a loopback server that answers as the server's
    /// info-channel processors do behind the licence check (040: the event stream of an InfoChannelRequest,
    /// SubscribeEventsRequest commands); the running server's refusal is in RunningServerClientTests.
    /// </summary>
    [Collection("053 client session")]
    public class InfoChannelTests
    {
        internal sealed class EventServer : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly BlockingCollection<object> Requests = new BlockingCollection<object>();
            public readonly BlockingCollection<TcpClient> Streams = new BlockingCollection<TcpClient>();

            public EventServer()
            {
                _listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Url => "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        var client = _listener.AcceptTcpClient();
                        object request;
                        RequestFraming.TryReadObject(client.GetStream(), out request);
                        Requests.Add(request);
                        if (request is InfoChannelRequest)
                            Streams.Add(client);
                        else
                        {
                            RequestFraming.WriteEnd(client.GetStream());
                            client.Close();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            public void Dispose() => _listener.Stop();
        }

        internal static T Next<T>(BlockingCollection<object> requests) where T : class
        {
            object request;
            while (requests.TryTake(out request, 10000))
                if (request is T typed)
                    return typed;
            return null;
        }

        [Fact]
        public void InfoChannel_ConnectsSubscribesDispatchesAndRetries()
        {
            using (var server = new EventServer())
            {
                Guid cameraA = Guid.NewGuid(), cameraB = Guid.NewGuid();
                var channel = new InfoChannel(new ServerUrls(server.Url), AuthInfo.CreateFromStrings("op", "pw"), 5000);
                var channelEvents = new BlockingCollection<CoreEvent>();
                var globalEvents = new BlockingCollection<CoreEvent>();
                int connected = 0, disconnected = 0;
                channel.Connected += (s, e) => Interlocked.Increment(ref connected);
                channel.Disconnected += (s, e) => Interlocked.Increment(ref disconnected);
                channel.ChannelEvent += (s, e) => channelEvents.Add(e.ChEvent);
                channel.GlobalChannelEvent += (s, e) => globalEvents.Add(e.ChEvent);
                try
                {
                    // Subscribing starts the reader: it opens the stream as the user, then sends the subscription.
                    channel.AddSubscription(new ChannelEventSubscription(cameraA, ChannelEventTypes.Motion));
                    var open = Next<InfoChannelRequest>(server.Requests);
                    Assert.Equal(channel.Id, open.Id);
                    Assert.Equal("op", open.AuthInfo.UserName);
                    var first = Next<SubscribeEventsRequest>(server.Requests);
                    Assert.Equal(channel.Id, first.InfoChannelId);
                    Assert.Equal(ChannelEventTypes.Motion, Assert.Single(first.ChannelEventSubscriptions).ChannelEventTypes);

                    // A second subscription of the channel is merged into one; another channel is added; each
                    // replaces the subscription sent before it.
                    channel.AddSubscription(new ChannelEventSubscription(cameraA, ChannelEventTypes.Alarm));
                    var merged = Next<SubscribeEventsRequest>(server.Requests);
                    Assert.Equal(first.Id, merged.LastSentRequestId);
                    Assert.Equal(ChannelEventTypes.Motion | ChannelEventTypes.Alarm, Assert.Single(merged.ChannelEventSubscriptions).ChannelEventTypes);
                    channel.AddSubscription(new ChannelEventSubscription(cameraB, ChannelEventTypes.Motion));
                    Assert.Equal(2, Next<SubscribeEventsRequest>(server.Requests).ChannelEventSubscriptions.Count);

                    // The stream: keep-alives go nowhere, channel events to ChannelEvent, system events to
                    // GlobalChannelEvent; the client limit is copied to each subscribed channel and also given as is.
                    TcpClient stream;
                    Assert.True(server.Streams.TryTake(out stream, 10000));
                    var initiator = new SystemInitiator(SystemInitiatorTypes.None);
                    RequestFraming.WriteObject(stream.GetStream(), CoreEvent.CreateSystemEvent(new KeepAliveEvent(), initiator));
                    RequestFraming.WriteObject(stream.GetStream(), CoreEvent.CreateChannelEvent(cameraA, new PluginNotificationEvent(Guid.NewGuid(), "door open", false), initiator));
                    RequestFraming.WriteObject(stream.GetStream(), CoreEvent.CreateSystemEvent(new PluginNotificationEvent(Guid.NewGuid(), "server note", false), initiator));
                    RequestFraming.WriteObject(stream.GetStream(), CoreEvent.CreateSystemEvent(new ClientLimitExceededEvent(3), initiator));
                    CoreEvent e1, e2, e3, g1, g2;
                    Assert.True(channelEvents.TryTake(out e1, 10000));
                    Assert.True(channelEvents.TryTake(out e2, 10000));
                    Assert.True(channelEvents.TryTake(out e3, 10000));
                    Assert.True(globalEvents.TryTake(out g1, 10000));
                    Assert.True(globalEvents.TryTake(out g2, 10000));
                    Assert.Equal(cameraA, e1.ChannelId);
                    Assert.IsType<PluginNotificationEvent>(e1.RawEvent);
                    Assert.Equal(new[] { cameraA, cameraB }, new[] { e2, e3 }.Select(e => e.ChannelId).OrderBy(id => id == cameraB));
                    Assert.All(new[] { e2, e3 }, e => Assert.Equal(3, ((ClientLimitExceededEvent)e.RawEvent).MaxClients));
                    Assert.IsType<PluginNotificationEvent>(g1.RawEvent);
                    Assert.IsType<ClientLimitExceededEvent>(g2.RawEvent);
                    Assert.Equal(1, connected);

                    // The server drops the stream: Disconnected, and 3 s later the stream is opened again
                    // with the same id and the subscriptions sent again.
                    stream.Close();
                    var reopened = Next<InfoChannelRequest>(server.Requests);
                    Assert.Equal(channel.Id, reopened.Id);
                    Assert.Equal(2, Next<SubscribeEventsRequest>(server.Requests).ChannelEventSubscriptions.Count);
                    Assert.Equal(1, disconnected);
                    Assert.Equal(2, connected);
                    Assert.Empty(channelEvents);
                }
                finally
                {
                    channel.ScheduleSwitchOff(true);
                }
            }
        }

        private sealed class Commands : IChannelCommandProcessor
        {
            public readonly List<object> Received = new List<object>();
            public void ExecCommand(object command, bool waitForResult) => Received.Add(command);
        }

        /// <summary>The client's open real-time channels (one channel, its commands recorded).</summary>
        private sealed class OneChannel : IRtChannelsController
        {
            public readonly RealTimeCameraChannel Channel = new RealTimeCameraChannel { ChannelId = Guid.NewGuid(), CommandProcessor = new Commands() };
            public event Action<Guid> RtChannelStoped { add { } remove { } }
            public event Action<Guid> RtChannelStarted { add { } remove { } }
            public bool IsRealTimeCameraChannelExist(Guid channelId) => channelId == Channel.ChannelId;
            public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId) => channelId == Channel.ChannelId ? Channel : null;
            public IEnumerable<RealTimeCameraChannel> GetAllRealTimeCameraChannels() => new[] { Channel };
            public void AddRtChannel(Guid channelId) { }
            public void StartRtChannel(Guid channelId) { }
            public void StopRtChannel(Guid channelId) { }
            public void RemoveRtChannel(Guid channelId) { }
        }

        [Fact]
        public void SystemEventSubscriptions_ByConnectionAndCameraEventsAsCommands()
        {
            // The subscription manager keeps one subscription per connection on the system events channel
            // (by event type or all); a camera channel's event goes to that channel as 055's GenerateEventCommand
            // carrying it (its command processor sends it to the channel's server), dropped for a channel not open.
            var rt = new OneChannel();
            var events = new SystemEventsChannel(new ServerUrlSet());
            var manager = new SystemEventSubscriptionManager(rt, events);
            var byType = new List<CoreEvent>();
            var all = new List<CoreEvent>();
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            manager.Subscribe(first, (s, e) => all.Add(e.ChEvent));
            manager.Subscribe(first, typeof(Gardalor.ClientServer.Watchdog.WatchdogResetInvokedEvent), (s, e) => byType.Add(e.ChEvent));
            manager.Subscribe(second, (s, e) => all.Add(e.ChEvent));
            var note = CoreEvent.CreateSystemEvent(new Gardalor.ClientServer.Watchdog.WatchdogResetInvokedEvent(), null);
            var other = CoreEvent.CreateSystemEvent(new Gardalor.ClientServer.Watchdog.WatchdogNotRespondEvent(), null);
            events.DistributeSystemEvent(note);
            events.DistributeSystemEvent(other);
            Assert.Equal(new[] { note }, byType);
            Assert.Equal(new[] { note, other }, all);

            manager.Unsubscribe(second);
            events.DistributeSystemEvent(other);
            Assert.Equal(2, all.Count);
            manager.UnsubscribeAll();
            events.DistributeSystemEvent(note);
            Assert.Single(byType);

            var motion = CoreEvent.CreateChannelEvent(rt.Channel.ChannelId, new Gardalor.ClientServer.Watchdog.WatchdogNotRespondEvent(), null);
            manager.PublishEvent(motion);
            manager.PublishEvent(CoreEvent.CreateChannelEvent(Guid.NewGuid(), new Gardalor.ClientServer.Watchdog.WatchdogNotRespondEvent(), null));
            var command = Assert.IsType<rq.GenerateEventCommand>(Assert.Single(((Commands)rt.Channel.CommandProcessor).Received));
            Assert.Same(motion, command.Event);
            Assert.Equal(new[] { rt.Channel.ChannelId }, command.ChannelIds);
        }

        [Fact]
        public void SystemEventsChannel_DeliversTheSelectedEventTypes()
        {
            // The client's system events channel hands each system event to the subscribers selecting its
            // type (the GUID of the raw event's type, as the server's info channel selects), or all types.
            var channel = new SystemEventsChannel(new ServerUrlSet());
            var notes = new List<CoreEvent>();
            var all = new List<CoreEvent>();
            Guid allId = Guid.NewGuid();
            channel.SubscribeEvents(Guid.NewGuid(), new SystemEventsSubscriber(SelectedItems<Guid>.CreateSelective(typeof(Gardalor.ClientServer.Watchdog.WatchdogResetInvokedEvent).GUID), (s, e) => notes.Add(e.ChEvent)));
            channel.SubscribeEvents(allId, new SystemEventsSubscriber(SelectedItems<Guid>.CreateAll(), (s, e) => all.Add(e.ChEvent)));
            var note = CoreEvent.CreateSystemEvent(new Gardalor.ClientServer.Watchdog.WatchdogResetInvokedEvent(), null);
            var keepAlive = CoreEvent.CreateSystemEvent(new Gardalor.ClientServer.Watchdog.WatchdogNotRespondEvent(), null);
            channel.DistributeSystemEvent(note);
            channel.DistributeSystemEvent(keepAlive);
            Assert.Equal(new[] { note }, notes);
            Assert.Equal(new[] { note, keepAlive }, all);

            channel.UnsubscribeEvents(allId);
            channel.DistributeSystemEvent(keepAlive);
            Assert.Equal(2, all.Count);
        }
    }
}
