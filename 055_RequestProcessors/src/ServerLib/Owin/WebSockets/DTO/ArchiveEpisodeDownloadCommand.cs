/*
 * Client command that asks to download an archive episode, carrying the episode, download id,
 * message code, receiver parameters and read portion. The constructor fixes CommandType and gives
 * every instance a new RequestId.
 */
using System;
using Gardalor.Archiving;
using Gardalor.ClientServer.WebSockets;
using Logging;

namespace ServerLib.Owin.WebSockets.DTO
{
    [Serializable]
    [ClientData]
    public class ArchiveEpisodeDownloadCommand : BaseClientCommand
    {
        public ArchiveEpisodeDownloadCommand(long episodeId, Guid downloadId, ArchiveEpisodeDownloadMessageCode messageCode, ArchiveFramesReceiverParams receiverParams, int bufferedReadPortion)
        {
            EpisodeId = episodeId;
            MessageCode = messageCode;
            ReceiverParams = receiverParams;
            BufferedReadPortion = bufferedReadPortion;

            DownloadId = downloadId;
            // A fresh id for each instance means repeated commands for the same DownloadId still
            // have distinct request ids.
            RequestId = Guid.NewGuid();
            CommandType = CommandType.ArchiveEpisodeDownload;
        }

        /// <summary>
        /// EpisodeId is fixed at construction, while the other payload properties stay settable.
        /// </summary>
        public long EpisodeId { get; }
        public Guid DownloadId { get; set; }
        public ArchiveEpisodeDownloadMessageCode MessageCode { get; set; }
        public ArchiveFramesReceiverParams ReceiverParams { get; set; }
        public int BufferedReadPortion { get; set; }

    }
}
