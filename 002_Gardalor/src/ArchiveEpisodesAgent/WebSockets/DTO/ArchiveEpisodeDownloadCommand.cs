/*
 * Describes an archive episode download command. The constructor fixes the command type and gives
 * each instance a new RequestId. ReceiverParams and BufferedReadPortion are not set by it and
 * start as null and 0.
 */
using System;
using Gardalor.Archiving;
using AgentCore;

namespace ArchiveEpisodesAgent.WebSockets.DTO
{
    [Serializable]
    [TrustedSerializable]
    public class ArchiveEpisodeDownloadCommand : BaseClientCommand
    {
        public ArchiveEpisodeDownloadCommand(long episodeId, Guid downloadId, ArchiveEpisodeDownloadMessageCode messageCode)
        {
            EpisodeId = episodeId;
            MessageCode = messageCode;
            DownloadId = downloadId;
            RequestId = Guid.NewGuid();
            CommandType = CommandType.ArchiveEpisodeDownload;
        }

        public long EpisodeId { get; }

        public Guid DownloadId { get; set; }

        public ArchiveEpisodeDownloadMessageCode MessageCode { get; set; }

        public ArchiveFramesReceiverParams ReceiverParams { get; set; }

        public int BufferedReadPortion { get; set; }

        /// <summary>
        /// ReceiverParams and BufferedReadPortion are left out of the text.
        /// </summary>
        public override string ToString() => $"Download ID {DownloadId}, episode ID = {EpisodeId}, message code = {MessageCode}";
    }
}
