/*
 * Lists the states an archive episode download can report, from running to failed.
 */
namespace Gardalor.ArchiveEpisodes
{
    public enum ArchiveEpisodeDownloadStatus
    {
        InProcess,
        EndOfFragment,
        DownloadCancelled,
        ConnectionLost,
        UnknownError,
        FragmentNotFound
    }
}
