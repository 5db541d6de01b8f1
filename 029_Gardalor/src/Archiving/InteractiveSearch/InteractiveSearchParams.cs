using System;
using System.Collections.Generic;
using System.Windows;

namespace Gardalor.Archiving.InteractiveSearch
{
    /// <summary>
    /// An interactive search of frame parts in the archive: time range and direction, the place
    /// in the frame and the size limits of the parts, how many to find, the channels, and the
    /// object-track and appearance parts of the search.
    /// </summary>
    [Serializable]
    public partial class InteractiveSearchParams
    {
        public DateTime fromTime;

        public DateTime toTime;

        public bool forward = true;

        public Rect place;

        public double minSizeW;

        public double minSizeH;

        public double maxSizeW;

        public double maxSizeH;

        public int objectsNum;

        public List<InteractiveSearchChannelParams> ChannelParams = new List<InteractiveSearchChannelParams>();

        /// <summary>
        /// Set for a search of moving-object tracks.
        /// </summary>
        public object TrackerSearchParams;

        public InteractiveSearchIndexatorParams IndexatorParams;

        public InteractiveSearchParams()
        {
        }
    }
}
