/*
 * Command and response payloads for episode downloads and uploads, marked for both the Gardalor
 * serializer and .NET serialization. Commands carry an episode id, a per-transfer Guid and a
 * message code, and responses pair that Guid with a status. Upload command properties are fixed by
 * the constructor. On the download command, only EpisodeId is fixed; the other properties can be
 * reassigned.
 */
using System;
using Gardalor.Archiving;
using Gardalor.Common;
using ArchiveEpisodesAgent.ArchiveEpisodes;

namespace ArchiveEpisodesAgent.WebSockets.DTO
{
    [GardalorSerializable]
    [Serializable]
    public class ArchiveEpisodeDownloadCommand : BaseClientCommand
    {
        public ArchiveEpisodeDownloadCommand(
            long episodeId,
            Guid downloadId,
            ArchiveEpisodeDownloadMessageCode
            messageCode
        )
        {
            EpisodeId = episodeId;
            DownloadId = downloadId;
            MessageCode = messageCode;
        }

        public long EpisodeId { get; }

        public Guid DownloadId { get; set; }

        public ArchiveEpisodeDownloadMessageCode MessageCode { get; set; }

        /// <summary>
        /// ReceiverParams and BufferedReadPortion are not set by the constructor, so they stay null
        /// and 0 until assigned.
        /// </summary>
        public ArchiveFramesReceiverParams ReceiverParams { get; set; }

        public int BufferedReadPortion { get; set; }

        /// <summary>
        /// Gives a short log line with the message code and both ids.
        /// </summary>
        public override string ToString() =>
            $"{MessageCode}, EpisodeId: {EpisodeId}, DownloadId:  {DownloadId}";
    }

    [GardalorSerializable]
    [Serializable]
    public class ArchiveEpisodeDownloadResponseParams
    {
        public Guid DownloadId { get; set; }

        public ArchiveEpisodeDownloadStatus ArchiveEpisodeDownloadStatus { get; set; }
    }

    [GardalorSerializable]
    [Serializable]
    public class ArchiveEpisodeUploadCommand : BaseClientCommand
    {
        public ArchiveEpisodeUploadCommand(
            long episodeId,
            Guid uploadId,
            ArchiveEpisodeUploadMessageCode
            messageCode
        )
        {
            EpisodeId = episodeId;
            UploadId = uploadId;
            MessageCode = messageCode;
        }

        public long EpisodeId { get; }

        public Guid UploadId { get; }

        public ArchiveEpisodeUploadMessageCode MessageCode { get; }
    }

    [GardalorSerializable]
    [Serializable]
    public class ArchiveEpisodeUploadResponse
    {
        /// <summary>
        /// UploadId lets the receiver match the response to the start command that began the
        /// upload.
        /// </summary>
        public Guid UploadId { get; set; }

        public ArchiveEpisodeUploadStatus UploadStatus { get; set; }
    }
}
