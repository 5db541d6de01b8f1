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

        public CoreEvent ChEvent { get; }
    }
}
