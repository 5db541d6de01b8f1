/*
 * Serializable client-data payload that pairs a download id with that download's current status.
 */
using System;
using Gardalor.ArchiveEpisodes;
using Logging;

namespace ServerLib.Owin.WebSockets.DTO
{
    [Serializable]
    [ClientData]
    public class ArchiveEpisodeDownloadResponseParams
    {
        public Guid DownloadId { get; set; }
        public ArchiveEpisodeDownloadStatus ArchiveEpisodeDownloadStatus { get; set; }
    }
}
