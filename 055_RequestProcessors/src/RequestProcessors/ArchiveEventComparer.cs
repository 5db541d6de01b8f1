/*
 * Treats two archive events as equal when they share ChannelId and RawEvent.EventTime, so hashed
 * collections can drop duplicates.
 */
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace RequestProcessors
{
    internal class ArchiveEventComparer : IEqualityComparer<IArchiveEvent>
    {
        public bool Equals(IArchiveEvent x, IArchiveEvent y)
        {
            // A null event or null RawEvent never equals anything, not even itself, yet it hashes
            // to 0.
            if (x == null || y == null)
                return false;
            if (x.RawEvent == null || y.RawEvent == null)
                return false;
            return x.ChannelId == y.ChannelId && x.RawEvent.EventTime == y.RawEvent.EventTime;
        }

        public int GetHashCode(IArchiveEvent obj)
        {
            if (obj == null)
                return 0;
            if (obj.RawEvent == null)
                return 0;

            int hashChannelId = obj.ChannelId.GetHashCode();
            int hashEventTime = obj.RawEvent.EventTime.GetHashCode();

            return hashChannelId ^ hashEventTime;
        }
    }
}
