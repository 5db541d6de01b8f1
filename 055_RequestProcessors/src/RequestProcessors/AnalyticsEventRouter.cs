/*
 * Routes each event from the video analytics server according to the
 * DistributeEventOnArchiveServerAttribute on its raw event's type. It can publish the event as a
 * channel event, forward it to the running analyst that started it, do both, or do neither. The
 * attribute lookup is cached per raw event type. Forwarding finds the channel's session through
 * the session provider and picks the analyst whose type GUID equals the initiator's external
 * plugin id. That analyst then receives a command wrapping the raw event.
 */
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.VideoAnalyticsServer;
using Gardalor.Analysis;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Subscribes to events from the Video Analytics server.
    /// </summary>
    public class AnalyticsEventRouter
        : IVideoAnalyticsEventSink,
          IAnalyticsLifecycle
    {
        private readonly ServerCore.AnalyticsSessionProvider sessionProvider;
        private readonly ServerCore.IEventPublisher eventPublisher;
        /// <summary>
        /// Keyed by raw event type; it also stores null for types without the attribute, so
        /// reflection runs at most once per type.
        /// </summary>
        private readonly Dictionary<Type, DistributeEventOnArchiveServerAttribute> attributeCache = new Dictionary<Type, DistributeEventOnArchiveServerAttribute>();

        public AnalyticsEventRouter(ServerCore.AnalyticsSessionProvider sessionProvider, ServerCore.IEventPublisher eventPublisher)
        {
            this.sessionProvider = sessionProvider;
            this.eventPublisher = eventPublisher;
        }

        /// <summary>
        /// Handles the event in the application server.
        /// </summary>
        /// <param name="e">VideoAnalyticsServerEvent object to handle in the application server.</param>
        public void OnAnalyticsEvent(VideoAnalyticsServerEvent e)
        {
            var attr = GetDistributionAttribute(e);
            // Events whose raw type carries no attribute are dropped without publishing or
            // forwarding.
            if (attr == null)
            {
                return;
            }

            // The two flags are checked independently, so one event can be both published and
            // forwarded.
            if (attr.DistributeAsEvent)
            {
                var coreEvent = CoreEvent.CreateChannelEvent(e.ChannelId, e.RawEvent, e.EventInitiator, e.EventCategory);
                eventPublisher.Publish(coreEvent);
            }

            if (attr.SendToInitiator)
            {
                ForwardToInitiator(e);
            }
        }

        /// <summary>
        /// Fetches the DistributeEventOnArchiveServerAttribute from the VideoAnalyticsServerEvent.RawEvent raw event.
        /// </summary>
        /// <param name="e">The instance of the VideoAnalyticsServerEvent that contains the RawEvent raw event.</param>
        /// <remark>
        /// Called for each incoming event from the video analytics server.
        /// To avoid a large flow of calls for the same raw event type, caching of the results after processing the raw event is used.
        /// </remark>
        private DistributeEventOnArchiveServerAttribute GetDistributionAttribute(VideoAnalyticsServerEvent e)
        {
            var type = e.RawEvent.GetType();

            // TryGetValue also succeeds for a cached null, so a type known to lack the attribute
            // is not queried again.
            if (!attributeCache.TryGetValue(type, out var attr))
            {
                // Passing false means only an attribute declared on the type itself counts, not
                // one inherited from a base class.
                attr = e.RawEvent.GetType().GetCustomAttributes(typeof(DistributeEventOnArchiveServerAttribute), false).FirstOrDefault()
                    as DistributeEventOnArchiveServerAttribute;
                attributeCache[type] = attr;
            }

            return attr;
        }

        /// <summary>
        /// Passes the raw event to the running video analytics that initiated it.
        /// </summary>
        /// <param name="e">Raw video analytics server event.</param>
        private void ForwardToInitiator(VideoAnalyticsServerEvent e)
        {
            var analyst = FindInitiatingRule(e);
            if (analyst == null)
            {
                // With no matching analyst on the channel, forwarding is skipped and nothing is
                // reported.
                return;
            }
            // The raw event is handed over unchanged, wrapped in a command and delivered through
            // the analyst's command handler interface.
            var command = new ProcessEventFromVideoAnalyticsServerCommand(e.RawEvent);
            ((MelteRo.Providing.IPluginCommandHandler)analyst).HandleCommand(command);
        }

        /// <summary>
        /// Gets a running video analytics that matches the event sender.
        /// </summary>
        /// <param name="e">The raw VideoAnalyticsServerEvent event..</param>
        private object FindInitiatingRule(VideoAnalyticsServerEvent e)
        {
            // The initiator is cast to ExternalEventInitiator; an event with any other initiator
            // type throws here instead of being forwarded.
            var pluginId = ((ExternalEventInitiator)e.EventInitiator).ExternalPluginId;
            // The first analyst whose runtime type GUID equals the plugin id wins.
            return sessionProvider.FindSession(e.ChannelId, true, false, false).GetAnalysts().FirstOrDefault(analyst => analyst.GetType().GUID == pluginId);
        }
    }
}
