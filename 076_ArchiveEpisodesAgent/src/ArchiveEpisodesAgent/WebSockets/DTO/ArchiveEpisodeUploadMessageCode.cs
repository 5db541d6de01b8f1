/*
 * Upload message codes: StartUpload is zero and EndOfArchive is one.
 */
namespace ArchiveEpisodesAgent.WebSockets.DTO
{
    public enum ArchiveEpisodeUploadMessageCode
    {
        StartUpload = 0,

        EndOfArchive = 1
    }
}
