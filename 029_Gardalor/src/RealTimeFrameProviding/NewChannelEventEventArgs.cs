using System;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>An event the server core hands to a subscriber.</summary>
    public class NewChannelEventEventArgs : EventArgs
    {
        public NewChannelEventEventArgs(CoreEvent chEvent)
        {
            ChEvent = chEvent;
        }

        /// <summary>An event that a client's subscription (its id; empty for none) received.</summary>
        public NewChannelEventEventArgs(CoreEvent chEvent, Guid subscriptionId) : this(chEvent)
        {
            SubscriptionId = subscriptionId;
        }

        public CoreEvent ChEvent { get; }

        public Guid SubscriptionId { get; }
    }
}
