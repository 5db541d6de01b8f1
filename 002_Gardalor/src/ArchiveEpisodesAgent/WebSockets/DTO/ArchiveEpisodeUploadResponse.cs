/*
 * Pairs an upload ID with the status reported for that upload.
 */
using System;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using AgentCore;

namespace ArchiveEpisodesAgent.WebSockets.DTO
{
    [Serializable]
    [TrustedSerializable]
    public class ArchiveEpisodeUploadResponse
    {
        public Guid UploadId { get; set; }

        public ArchiveEpisodeUploadStatus UploadStatus { get; set; }
    }
}
