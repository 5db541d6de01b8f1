extern alias app053;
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
        private sealed class EventServer : IDisposable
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

        private static T Next<T>(BlockingCollection<object> requests) where T : class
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
