using System;
using System.Windows;

namespace Gardalor.Archiving
{
    /// <summary>
    /// The interactive search's view of a found part: the other names its code reads the place and
    /// time under, its match distance and its place in a group of parts.
    /// </summary>
    public partial class FramePartLink
    {
        public Rect position { get => place; set => place = value; }

        public Rect PositionF => place;

        public DateTime time => timestmp;

        /// <summary>Distance of the part to the search patterns (smaller is closer).</summary>
        public double ColorDistance;

        public int GroupMemberNumber;

        public int GroupMemberCount;
    }
}
