/*
 * Serializable client-data payload that pairs an upload id with the upload's status.
 */
using System;
using Gardalor.ArchiveEpisodes;
using Logging;

namespace ServerLib.Owin.WebSockets.DTO
{
    [Serializable]
    [ClientData]
    public class ArchiveEpisodeUploadResponse
    {
        public Guid UploadId { get; set; }
        public ArchiveEpisodeUploadStatus UploadStatus { get; set; }
    }
}
