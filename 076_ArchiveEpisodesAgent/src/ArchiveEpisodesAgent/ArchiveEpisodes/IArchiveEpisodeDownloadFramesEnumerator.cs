/*
 * Async cursor over an archive episode's frames. MoveToNextFrameAsync advances it and yields a
 * status, and CurrentFrame and CurrentStatus expose the current position.
 */
using System.Threading.Tasks;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public interface IArchiveEpisodeDownloadFramesEnumerator
    {
        Task<ArchiveEpisodeDownloadStatus> MoveToNextFrameAsync();

        Gardalor.RealTimeFrameProviding.RawFrameWrapper CurrentFrame { get; }

        ArchiveEpisodeDownloadStatus CurrentStatus { get; }
    }
}
