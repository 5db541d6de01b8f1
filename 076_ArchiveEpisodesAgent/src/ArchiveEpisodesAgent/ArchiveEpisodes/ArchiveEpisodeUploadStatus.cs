/*
 * Outcomes of uploading an archive episode; the shown code returns SuccessfullyUploaded,
 * UploadPaused, UnknownError and ConnectionLost.
 */
namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public enum ArchiveEpisodeUploadStatus
    {
        SuccessfullyUploaded = 0,

        UploadPaused = 1,

        Unauthorized = 2,

        EpisodeNotFound = 3,

        NotEnoughSpace = 4,

        ConnectionLost = 5,

        UnknownError = 6,

        QueueError = 7,

        ArchiveNotFound = 8
    }
}
