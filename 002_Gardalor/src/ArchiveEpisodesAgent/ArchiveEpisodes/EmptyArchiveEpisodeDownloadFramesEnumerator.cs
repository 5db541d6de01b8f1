/*
 * Represents a download that yields no frames. The status given to the constructor is returned by
 * every MoveToNextFrameAsync call, and CurrentFrame is always null, so callers see that fixed
 * status at once.
 */
#nullable enable

using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public class EmptyArchiveEpisodeDownloadFramesEnumerator : IArchiveEpisodeDownloadFramesEnumerator

    {
        public EmptyArchiveEpisodeDownloadFramesEnumerator(ArchiveEpisodeDownloadStatus status)
        {
            CurrentStatus = status;
        }

        public RawFrameWrapper? CurrentFrame => null;

        public ArchiveEpisodeDownloadStatus CurrentStatus { get; }

        public Task<ArchiveEpisodeDownloadStatus> MoveToNextFrameAsync()
        {
            return Task.FromResult(CurrentStatus);
        }
    }
}
