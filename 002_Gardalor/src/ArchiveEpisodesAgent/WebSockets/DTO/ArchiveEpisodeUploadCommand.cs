/*
 * Describes an archive episode upload command. Every member is fixed at construction, with a new
 * RequestId per instance and the command type set to ArchiveEpisodeUpload.
 */
using System;
using System.ComponentModel.DataAnnotations;
using AgentCore;

namespace ArchiveEpisodesAgent.WebSockets.DTO
{
    [Serializable]
    [TrustedSerializable]
    public class ArchiveEpisodeUploadCommand : BaseClientCommand
    {
        public ArchiveEpisodeUploadCommand(long episodeId, Guid uploadId, ArchiveEpisodeUploadMessageCode messageCode)
        {
            EpisodeId = episodeId;
            UploadId = uploadId;
            MessageCode = messageCode;
            RequestId = Guid.NewGuid();
            CommandType = CommandType.ArchiveEpisodeUpload;
        }

        public long EpisodeId { get; }

        public Guid UploadId { get; }

        public ArchiveEpisodeUploadMessageCode MessageCode { get; }
    }
}
