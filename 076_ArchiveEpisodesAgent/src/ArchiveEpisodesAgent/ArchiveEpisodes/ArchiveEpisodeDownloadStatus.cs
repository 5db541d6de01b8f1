/*
 * Status values reported while stepping through a downloaded archive episode's frames; InProcess
 * is zero.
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
}
