/*
 * Codes for start and stop messages in an episode download exchange.
 */
namespace ArchiveEpisodesAgent.WebSockets.DTO
{
    public enum ArchiveEpisodeDownloadMessageCode
    {
        Start = 1,

        Stop = 2
    }
}
