/*
 * Frames enumerator that yields no frames. CurrentFrame is always null, and MoveToNextFrameAsync
 * awaits a completed null result, so it always reports false.
 */
using System.Threading.Tasks;

using Gardalor.RealTimeFrameProviding;

namespace ArchiveEpisodesAgent.WebSockets
{
    internal class BufferBlockEnumerator : ArchiveEpisodes.IFramesEnumerator
    {
        public RawFrameWrapper CurrentFrame
        {
            get
            {
                return null;
            }
        }

        public async Task<bool> MoveToNextFrameAsync()
        {
            var frame = await Task.FromResult((RawFrameWrapper)null);

            return frame != null;
        }
    }
}
