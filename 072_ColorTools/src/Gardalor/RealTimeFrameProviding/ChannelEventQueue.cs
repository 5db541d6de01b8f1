using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    /// <summary>
    /// A request's queue of a channel's events (attached to the server's channel by the request
    /// processor): the channel writes each event in, the processor takes them with a timeout;
    /// past its size the oldest are dropped.
    /// </summary>
    [Serializable]

    public class ChannelEventQueue : CommonTools.DataQueue.DataQueue<CoreEvent>
    {
        public ChannelEventQueue() : this(100)
        {
        }

        public ChannelEventQueue(int maxCount) : base(maxCount)
        {
        }

        /// <summary>saveOnlyRaw: whether the queue is meant for the events' raw parts only (055's PTZ position wait reads those).</summary>
        public ChannelEventQueue(int maxCount, bool saveOnlyRaw) : base(maxCount)
        {
            SaveOnlyRaw = saveOnlyRaw;
        }

        public bool SaveOnlyRaw { get; }
    }
}
