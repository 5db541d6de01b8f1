/*
 * Tracks an archive fragment's upload state, covering progress, pause, success and failures.
 */
namespace Gardalor.GUI.ArchiveEpisodes
{
    public enum FragmentStatus
    {
        InQueue,

        Uploading,

        Uploaded,

        ArchiveNotFound,

        NotEnoughSpace,

        UploadingPaused,

        ConnectionError,

        UnknownError
    }
}
