using System;
using System.Windows;

namespace Gardalor.Archiving
{
    /// <summary>
    /// A part of an archive frame found by a search: the object id, the channel, the frame time,
    /// the frame's place in the archive (may be empty), the part's rectangle in the frame, the
    /// search index data of the part and what found it.
    /// </summary>
    [Serializable]
    public partial class FramePartLink
    {
        public Guid id;

        public Guid srcid;

        public DateTime timestmp;

        public byte[] physicLink;

        public Rect place;

        public byte[] index;

        public FramePartLinkType type;

        /// <summary>
        /// The track or group the part belongs to, when the search groups them.
        /// </summary>
        public Guid GroupId;

        public FramePartLink(Guid id, Guid srcid, DateTime timestmp, byte[] physicLink, Rect place, byte[] index, FramePartLinkType type = FramePartLinkType.Motion)
        {
            this.id = id;
            this.srcid = srcid;
            this.timestmp = timestmp;
            this.physicLink = physicLink;
            this.place = place;
            this.index = index;
            this.type = type;
        }

        /// <summary>
        /// Orders by time, then by object id.
        /// </summary>
        public static int CompareByTime(FramePartLink a, FramePartLink b)
        {
            int byTime = a.timestmp.CompareTo(b.timestmp);
            return byTime != 0 ? byTime : a.id.CompareTo(b.id);
        }
    }
}
