/*
 * Forwards channel events from server channel connections to whoever subscribes to
 * CoreEventRaised. Start works under a lock and runs once until Stop is called. It configures the
 * connection class for local TCP from the session config and port settings, creates connection
 * instances with the config's super-user credentials, and subscribes to every attached analyst
 * channel. Each subscription registers OnNewChannelEvent and an any-event subscription on its
 * connection, and the pair is recorded in the dictionary. Stop undoes this for every recorded
 * connection and clears the dictionary, so a later Start can subscribe again.
 */
using System;
using System.Collections.Concurrent;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using Common.Arm.Managers;
using MessengerBotCommon;
using SmartAssistantHandlers;

// ReSharper disable once CheckNamespace
namespace SmartAssistantHandlers
{
    internal class ChannelEventRelay : IChannelEventRelay, EventAttachments.IBotComponent
    {
        private readonly ISingleServerConfigReader configReader;

        private readonly IBotSession session;

        private bool started;

        /// <summary>
        /// Add and remove work without a lock: each reads the current delegate, builds the combined
        /// or reduced one, and swaps it in with CompareExchange. If another thread changed the
        /// field in between, the loop retries with the new value, so no concurrent subscriber is
        /// lost.
        /// </summary>
        public event Action<CoreEvent> CoreEventRaised
        {
            add
            {
                var current = coreEventRaised;
                Action<CoreEvent> original;
                do
                {
                    original = current;
                    var combined = (Action<CoreEvent>) Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref coreEventRaised, combined, original);
                } while (current != original);
            }

            remove
            {
                var current = coreEventRaised;
                Action<CoreEvent> original;
                do
                {
                    original = current;
                    var reduced = (Action<CoreEvent>) Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref coreEventRaised, reduced, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// This is the backing delegate, and it is null while nobody is subscribed.
        /// </summary>
        private Action<CoreEvent> coreEventRaised;

        public ChannelEventRelay(ISingleServerConfigReader reader, IBotSession botSession)
        {
            configReader = reader;
            session = botSession;
        }

        /// <summary>
        /// Maps each connection to its subscription so Stop can remove it. TryAdd keeps only the
        /// first entry for a given connection.
        /// </summary>
        private readonly ConcurrentDictionary<oAkm3FPZJFOXFVf5ytbQ.ServerChannelConnection, ChannelEventSubscription>
            subscriptions = new ConcurrentDictionary<oAkm3FPZJFOXFVf5ytbQ.ServerChannelConnection,
                ChannelEventSubscription>();

        /// <summary>
        /// Guards started so that Start and Stop cannot interleave.
        /// </summary>
        private readonly object syncRoot = new object();

        public void Start()
        {
            lock (syncRoot)
            {
                // A second Start call without a Stop in between does nothing.
                if (started)
                {
                    return;
                }

                var config = session.GetConfig();

                var portSettings = configReader.GetPortSettings();

                const NetworkProtocol protocol = NetworkProtocol.Tcp;

                // The connection class is configured and its instances are created before the loop
                // below looks up a connection for each channel.
                oAkm3FPZJFOXFVf5ytbQ.ServerChannelConnection.ConfigureServer("127.0.0.1",
                    portSettings.B6j3QNFRYFE(), protocol, config);
                var authInfo = new AuthInfo
                {
                    UserName = config.SuperUser, Password = config.SuperPass
                };
                oAkm3FPZJFOXFVf5ytbQ.ServerChannelConnection.CreateInstances(config, authInfo);

                // Each channel id the config lists as an attached analyst channel gets its own
                // subscription.
                foreach (var channelId in ConfigExtensions.GetAttachedAnalystChannelIds(config))
                {
                    var connection = oAkm3FPZJFOXFVf5ytbQ.ServerChannelConnection.GetInstanceByChannel(channelId);
                    Subscribe(connection, channelId);
                }

                // started becomes true only after every channel was subscribed. If an exception is
                // thrown midway, it stays false, and any entries already added remain in the
                // dictionary.
                started = true;
            }
        }

        public void Stop()
        {
            lock (syncRoot)
            {
                // Stop before Start, or a repeated Stop, does nothing.
                if (!started)
                {
                    return;
                }

                // For each connection, the handler is removed before the subscription.
                foreach (var connection in subscriptions.Keys)
                {
                    connection.RemoveChannelEventHandler(OnNewChannelEvent);
                    var subscription = subscriptions[connection];
                    connection.RemoveSubscription(subscription);
                    connection.ScheduleSwitchOff(false);
                }

                // The dictionary is emptied only after every connection was released, and started
                // is then reset so Start can run again.
                subscriptions.Clear();
                started = false;
            }
        }

        private void Subscribe(oAkm3FPZJFOXFVf5ytbQ.ServerChannelConnection connection, Guid channelId)
        {
            // The handler is attached before the subscription is added, so events arriving once
            // the subscription exists already have a handler.
            connection.AddChannelEventHandler(OnNewChannelEvent);
            // Each subscription covers all event types of its single channel.
            var subscription = new ChannelEventSubscription(channelId, ChannelEventTypes.AnyEvents);
            subscriptions.TryAdd(connection, subscription);
            connection.AddSubscription(subscription);
        }

        private void OnNewChannelEvent(object sender, NewChannelEventEventArgs args)
        {
            // Reads the delegate field once and passes on only the event inside the arguments;
            // nothing is raised while there are no subscribers.
            coreEventRaised?.Invoke(args.ChEvent);
        }
    }
}
