/*
 * Client command that reports an archive episode upload step by episode, upload id and message
 * code. All payload properties are fixed at construction, and each instance gets a new RequestId
 * and the upload command type.
 */
using System;
using Gardalor.ClientServer.WebSockets;
using Logging;

namespace ServerLib.Owin.WebSockets.DTO
{
    [Serializable]
    [ClientData]
    public class ArchiveEpisodeUploadCommand : BaseClientCommand
    {
        public ArchiveEpisodeUploadCommand(long episodeId, Guid uploadId, ArchiveEpisodeUploadMessageCode messageCode)
        {
            EpisodeId = episodeId;
            UploadId = uploadId;
            MessageCode = messageCode;

            // Each instance gets a new request id, even when several commands share one UploadId.
            RequestId = Guid.NewGuid();
            CommandType = CommandType.ArchiveEpisodeUpload;
        }

        public long EpisodeId { get; }
        public Guid UploadId { get; }
        public ArchiveEpisodeUploadMessageCode MessageCode { get; }

    }
}
