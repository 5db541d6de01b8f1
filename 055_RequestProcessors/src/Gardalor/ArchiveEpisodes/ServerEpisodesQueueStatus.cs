/*
 * Lists the three states a server's episode queue can report.
 */
namespace Gardalor.ArchiveEpisodes
{
    public enum ServerEpisodesQueueStatus
    {
        RetryLater,
        EpisodeReadyForUpload,
        Empty,
    }
}
