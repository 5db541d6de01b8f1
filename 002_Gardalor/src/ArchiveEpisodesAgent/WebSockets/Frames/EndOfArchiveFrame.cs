/*
 * Marker frame type with no members beyond RawFrameWrapper.
 */
using Gardalor.RealTimeFrameProviding;
namespace ArchiveEpisodesAgent.WebSockets.Frames
{
    public class EndOfArchiveFrame : RawFrameWrapper
    {
        public EndOfArchiveFrame()
        {
        }
    }
}
