using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// The client's system events channel: subscribers by id, each selecting system event types (the
    /// GUID of the raw event's type, as the server's info channel selects them); a subscriber that
    /// fails is logged and the others still get the event. Derived channels learn of each change of
    /// the subscriptions.
    /// </summary>
    public abstract class RealTimeSystemEventsChannel : IRealTimeSystemEventsChannel
    {
        protected readonly Dictionary<Guid, SystemEventsSubscriber> SystemEventsSubscribersMap = new Dictionary<Guid, SystemEventsSubscriber>();

        /// <summary>The event types any subscriber selects (all when one selects all).</summary>
        protected SelectedItems<Guid> SelectedItemsForAllSubscribers
        {
            get
            {
                lock (SystemEventsSubscribersMap)
                {
                    if (SystemEventsSubscribersMap.Count == 0)
                        return SelectedItems<Guid>.CreateNothing();
                    if (SystemEventsSubscribersMap.Values.Any(s => s.Channels.All))
                        return SelectedItems<Guid>.CreateAll();
                    return SelectedItems<Guid>.CreateSelective(SystemEventsSubscribersMap.Values.SelectMany(s => s.Channels.Items).Distinct().ToList());
                }
            }
        }

        public void SubscribeEvents(Guid subscriberId, SystemEventsSubscriber subscriber)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (SystemEventsSubscribersMap)
                SystemEventsSubscribersMap[subscriberId] = subscriber;
            OnSubscribtionChanged(true);
        }

        public void UnsubscribeEvents(Guid subscriberId)
        {
            bool removed;
            lock (SystemEventsSubscribersMap)
                removed = SystemEventsSubscribersMap.Remove(subscriberId);
            if (removed)
                OnSubscribtionChanged(false);
        }

        public void DistributeSystemEvent(CoreEvent coreEvent)
        {
            DistributeSystemEvent(this, new NewChannelEventEventArgs(coreEvent));
        }

        protected void DistributeSystemEvent(object sender, NewChannelEventEventArgs e)
        {
            List<SystemEventsSubscriber> subscribers;
            lock (SystemEventsSubscribersMap)
                subscribers = SystemEventsSubscribersMap.Values.ToList();
            Guid eventType = e.ChEvent.RawEvent.GetType().GUID;
            foreach (var subscriber in subscribers.Where(s => s.Channels.All || s.Channels.Items.Contains(eventType)))
            {
                try
                {
                    subscriber.Handler?.Invoke(sender, e);
                }
                catch (Exception ex)
                {
                    AppServices.ErrorLogger.LogError(ex, "A system event subscriber failed.");
                }
            }
        }

        protected abstract void OnSubscribtionChanged(bool subscribed);
    }
}

namespace AppServices
{
    /// <summary>The client's subscriptions to system events, and the events it raises itself.</summary>
    public interface ISystemEventSubscriptionManager
    {
        void PublishEvent(CoreEvent args);

        void Unsubscribe(Guid connectionId);

        void Subscribe(Guid connectionId, Type systemEventType, NewChannelEventEventHandler handler);

        void Subscribe(Guid connectionId, NewChannelEventEventHandler handler);

        void UnsubscribeAll();
    }
}
