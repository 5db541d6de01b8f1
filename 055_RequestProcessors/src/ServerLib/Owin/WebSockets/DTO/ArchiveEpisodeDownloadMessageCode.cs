/*
 * Download message codes start at 1, so a zero default matches no member.
 */
namespace ServerLib.Owin.WebSockets.DTO
{
    public enum ArchiveEpisodeDownloadMessageCode
    {
        Start = 1,
        Stop = 2,
    }
}
