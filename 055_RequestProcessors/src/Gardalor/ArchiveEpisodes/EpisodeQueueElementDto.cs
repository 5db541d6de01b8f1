/*
 * Data shapes for the archive episode queue: one queued episode's identifiers and UTC time range,
 * and a server queue status paired with the episode that is ready for upload.
 */
using System;

namespace Gardalor.ArchiveEpisodes
{
    [Serializable]
    [Logging.ClientData]
    public class EpisodeQueueElementDto
    {
        public long Id { get; set; }

        public Guid ServerId { get; set; }

        public Guid CameraId { get; set; }

        public Guid UserId { get; set; }

        public DateTime StartTimeUtc { get; set; }

        public DateTime EndTimeUtc { get; set; }

        public DateTime ActualEndTimeUtc { get; set; }
    }

    [Serializable]
    public class ServerQueueStatusResponseDto
    {
        public ServerEpisodesQueueStatus Status { get; set; }

        public EpisodeQueueElementDto CurrentReadyToUploadEpisode { get; set; }
    }
}
