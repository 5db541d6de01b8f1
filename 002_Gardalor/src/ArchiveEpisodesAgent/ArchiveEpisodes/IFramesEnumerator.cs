/*
 * Declares an asynchronous, pull-based source of raw frames, advanced one frame at a time with a
 * boolean result.
 */
using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public interface IFramesEnumerator
    {
        public RawFrameWrapper CurrentFrame { get; }
        
        Task<bool> MoveToNextFrameAsync();
    }
}
