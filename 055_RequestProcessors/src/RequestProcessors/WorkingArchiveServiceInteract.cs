/*
 * Holds a download result with a fixed status and no payload, plus the exception
 * ArchiveFrameStream throws when its search fails.
 */
using Gardalor;
using Gardalor.ArchiveEpisodes;
using System.Threading.Tasks;

namespace RequestProcessors
{
    public class EpisodeDownloadResult : IEpisodeDownload
    {
        private readonly ArchiveEpisodeDownloadStatus status;

        public EpisodeDownloadResult(ArchiveEpisodeDownloadStatus downloadStatus)
        {
            status = downloadStatus;
        }

        public object Payload() => null;

        public ArchiveEpisodeDownloadStatus Status() => status;

        /// <summary>
        /// Returns an already completed task, since the status never changes.
        /// </summary>
        public Task<ArchiveEpisodeDownloadStatus> WaitForStatusAsync() => Task.FromResult(Status());
    }

    public class ArchiveSearchFailedException : GardalorException
    {
        public ArchiveSearchFailedException()
        {
        }
    }
}
