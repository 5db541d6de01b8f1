/*
 * Outcome codes for episode transfers; zero means InProcess for downloads but SuccessfullyUploaded
 * for uploads, so the two are not interchangeable.
 */
namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public enum ArchiveEpisodeDownloadStatus
    {
        InProcess = 0,
        EndOfEpisode = 1,
        DownloadCancelled = 2,
        ConnectionLost = 3,
        UnknownError = 4,
        EpisodeNotFound = 5,
    }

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
        ArchiveNotFound = 8,
    }
}
