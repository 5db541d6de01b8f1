/*
 * Null-object enumerator: CurrentFrame and CurrentStatus keep their default values, and
 * MoveToNextFrameAsync returns an already completed OK status on every call without moving
 * anywhere.
 */
using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;
using ArchiveEpisodesAgent.ArchiveEpisodes;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public class EmptyArchiveEpisodeDownloadFramesEnumerator : IArchiveEpisodeDownloadFramesEnumerator
    {
        public RawFrameWrapper CurrentFrame { get; }
        public ArchiveEpisodeDownloadStatus CurrentStatus { get; }
        public Task<ArchiveEpisodeDownloadStatus> MoveToNextFrameAsync() => Task.FromResult(ArchiveEpisodeDownloadStatus.OK);
    }
}
