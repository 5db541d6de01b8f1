using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// Hands each system event to every subscriber, in subscription order; a subscriber that
	/// fails is logged and the others still get the event. Subscribing again under an id replaces
	/// that subscriber.
	/// </summary>
	public class ServerRealTimeSystemEventsChannel : IRealTimeSystemEventsChannel
	{
		private readonly object _sync = new object();
		private readonly List<KeyValuePair<Guid, SystemEventsSubscriber>> _subscribers = new List<KeyValuePair<Guid, SystemEventsSubscriber>>();

		public void SubscribeEvents(Guid subscriberId, SystemEventsSubscriber subscriber)
		{
			if (subscriber == null)
				throw new ArgumentNullException(nameof(subscriber));
			lock (_sync)
			{
				_subscribers.RemoveAll(x => x.Key == subscriberId);
				_subscribers.Add(new KeyValuePair<Guid, SystemEventsSubscriber>(subscriberId, subscriber));
			}
		}

		public void UnsubscribeEvents(Guid subscriberId)
		{
			lock (_sync)
				_subscribers.RemoveAll(x => x.Key == subscriberId);
		}

		public void DistributeSystemEvent(CoreEvent coreEvent)
		{
			List<SystemEventsSubscriber> subscribers;
			lock (_sync)
				subscribers = _subscribers.Select(x => x.Value).ToList();
			foreach (var subscriber in subscribers)
			{
				try
				{
					subscriber.Deliver(this, coreEvent);
				}
				catch (Exception ex)
				{
					AppServices.Logger.LogException(ex, "A system event subscriber failed.");
				}
			}
		}
	}
}
