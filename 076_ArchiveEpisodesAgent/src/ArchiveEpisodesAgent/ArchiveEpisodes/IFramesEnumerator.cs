/*
 * Frame source for uploads: the uploader reads CurrentFrame after each MoveToNextFrameAsync call
 * that returns true.
 */
using Gardalor.RealTimeFrameProviding;
using System.Threading.Tasks;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public interface IFramesEnumerator
    {
        Task<bool> MoveToNextFrameAsync();

        RawFrameWrapper CurrentFrame { get; }
    }
}
