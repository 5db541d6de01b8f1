/*
 * Pairs a download ID with the download status reported for it.
 */
using System;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using AgentCore;

namespace ArchiveEpisodesAgent.WebSockets.DTO
{
    [Serializable]
    [TrustedSerializable]
    public class ArchiveEpisodeDownloadResponseParams
    {
        public Guid DownloadId { get; set; }

        public ArchiveEpisodeDownloadStatus ArchiveEpisodeDownloadStatus { get; set; }
    }
}
