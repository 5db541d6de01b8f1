/*
 * Acts as a stream with no frames that reports one fixed status. Current is always null, and
 * MoveNextAsync completes at once with the status given to the constructor, so callers receive
 * that status without any hub connection.
 */
using Gardalor.RealTimeFrameProviding;

namespace AgentCore
{
    public class StaticDownloadStatusSource : IArchiveEpisodeStream
    {
        private readonly ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus _status;

        public StaticDownloadStatusSource(ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus status)
        {
            _status = status;
        }

        public RawFrameWrapper? Current => null;

        public ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus Status => _status;

        public System.Threading.Tasks.Task<ArchiveEpisodesAgent.ArchiveEpisodes.ArchiveEpisodeDownloadStatus>
            MoveNextAsync() => System.Threading.Tasks.Task.FromResult(Status);
    }
}
