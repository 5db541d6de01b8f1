/*
 * Upload message codes, with the upload start at 0 and the end of archive at 1.
 */
namespace ServerLib.Owin.WebSockets.DTO
{
    public enum ArchiveEpisodeUploadMessageCode
    {
        StartUpload = 0,
        EndOfArchive = 1
    }
}
