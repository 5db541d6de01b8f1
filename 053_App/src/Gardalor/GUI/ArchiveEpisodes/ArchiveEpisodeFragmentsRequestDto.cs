/*
 * JSON body of the fragment search, choosing one episode and a UTC time window to search within.
 */
using System;
using Gardalor.Util.ToStringCustomizing;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    public class ArchiveEpisodeFragmentsRequestDto
    {
        public long EpisodeId { get; set; }

        public DateTime FromTimeUtc { get; set; }

        public DateTime ToTimeUtc { get; set; }
    }
}
