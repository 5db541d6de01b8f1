using System;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// The server's system events as they happen: subscribers by id, each given the events its
	/// channel selection takes.
	/// </summary>
	public interface IRealTimeSystemEventsChannel
	{
		void SubscribeEvents(Guid subscriberId, SystemEventsSubscriber subscriber);

		void UnsubscribeEvents(Guid subscriberId);

		void DistributeSystemEvent(CoreEvent coreEvent);
	}
}
