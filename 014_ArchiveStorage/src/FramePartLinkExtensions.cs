/*
 * Orders frame part links by timestamp, with the id breaking ties.
 */
using FramePartLink = Gardalor.Archiving.FramePartLink;

namespace ArchiveStorage
{
    internal static class FramePartLinkExtensions
    {
        public static int CompareByTimestamp(this FramePartLink a, FramePartLink b)
        {
            // For example, equal timestamps with ids 3 and 5 give -1, and a later timestamp gives
            // 1 whatever the ids are.
            if (a.timestmp < b.timestmp)
            {
                return -1;
            }

            return a.timestmp == b.timestmp ? a.id.CompareTo(b.id) : 1;
        }
    }
}
