using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>The bounded queue of core events one event sender delivers (oldest dropped when full).</summary>
    public class InfoChannelEventQueue : DataQueue<CoreEvent>
    {
        public InfoChannelEventQueue(int capacity)
            : base(capacity)
        {
        }
    }
}
