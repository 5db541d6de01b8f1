using System;
using Gardalor.ArchiveEpisodes;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>An archive episode could not be uploaded to the long-term archive: why.</summary>
    [Serializable]
    public class EpisodeUploadFailedEvent : RawEvent
    {
        public EpisodeUploadFailedEvent(ArchiveEpisodeUploadStatus status)
        {
            Status = status;
        }

        public ArchiveEpisodeUploadStatus Status { get; }
    }
}
