/*
 * Transfer sub-codes; download values start at 1, upload values at 0.
 */
namespace ArchiveEpisodesAgent.WebSockets.DTO
{
    public enum ArchiveEpisodeDownloadMessageCode
    {
        Start = 1,
        Stop = 2,
    }

    public enum ArchiveEpisodeUploadMessageCode
    {
        StartUpload = 0,
        EndOfArchive = 1,
    }
}
