using System;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// A subscription to the server core's events: the channels it wants (system events count as
    /// channel SystemEventId) and the handler that gets them.
    /// </summary>
    public class SystemEventsSubscriber
    {
        public SystemEventsSubscriber(SelectedItems<Guid> channels, EventHandler<NewChannelEventEventArgs> handler)
        {
            Channels = channels;
            Handler = handler;
        }

        public SelectedItems<Guid> Channels { get; }
        public EventHandler<NewChannelEventEventArgs> Handler { get; }

        /// <summary>Passes the event to the handler when its channel is among the chosen ones.</summary>
        public bool Deliver(object sender, CoreEvent coreEvent)
        {
            if (coreEvent == null || !(Channels.All || Channels.Items.Contains(coreEvent.ChannelId)))
                return false;
            Handler?.Invoke(sender, new NewChannelEventEventArgs(coreEvent));
            return true;
        }
    }
}
