using System;

namespace Gardalor.Archiving.InteractiveSearch
{
    /// <summary>
    /// One channel of an interactive search: its time range and the object the search goes on
    /// from.
    /// </summary>
    [Serializable]
    public partial class InteractiveSearchChannelParams
    {
        public Guid Channel { get; set; }

        public DateTime FromTime { get; set; }

        public DateTime ToTime { get; set; }

        public Guid StartObject { get; set; }
    }
}
