/*
 * Abstract base for subscribers that start and stop listening to a channel, identified by a Guid,
 * through Subscribe and Unsubscribe.
 */
using System;

namespace Gardalor.Common
{
    public abstract class ChannelSubscriber
    {
		// Methods
		protected ChannelSubscriber()
		{
		}

        public abstract void Subscribe(Guid id);
        public abstract void Unsubscribe(Guid id);
	}
}
