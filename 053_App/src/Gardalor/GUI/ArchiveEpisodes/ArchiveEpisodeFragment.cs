/*
 * UTC time span of one episode fragment. ArchiveEpisodeIntervalsProvider turns each one into a
 * VideoFragment.
 */
using System;
using Gardalor.Util.ToStringCustomizing;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    public class ArchiveEpisodeFragment
    {
        #region Public Properties

        public DateTime FromTimeUtc { get; set; }

        public DateTime ToTimeUtc { get; set; }

        #endregion
    }
}
