/*
 * Declares an asynchronous, pull-based enumerator over downloaded archive frames, where each move
 * reports a download status alongside the current frame.
 */
using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public interface IArchiveEpisodeDownloadFramesEnumerator
    {
        public RawFrameWrapper CurrentFrame { get; }
        
        public ArchiveEpisodeDownloadStatus CurrentStatus { get; }
        
        Task<ArchiveEpisodeDownloadStatus> MoveToNextFrameAsync();
    }
}
