/*
 * Episode record deserialized from the server's JSON. A default instance with Id 0 is what
 * ArchiveEpisodeLoader returns when a single-episode request fails, and
 * ArchiveEpisodeIntervalsProvider treats Id 0 as no episode.
 */
using System;
using Gardalor.NewArchive;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    public class ArchiveEpisode
    {
        public long Id { get; set; }

        public DateTime CreationTimeUtc { get; set; }

        public DateTime StartTimeUtc { get; set; }

        public DateTime EndTimeUtc { get; set; }

        public Guid CameraId { get; set; }

        public Guid UserId { get; set; }

        public Guid ServerId { get; set; }

        public string Comment { get; set; }

        public FragmentStatus Status { get; set; }

        public string Size { get; set; }
    }
}
