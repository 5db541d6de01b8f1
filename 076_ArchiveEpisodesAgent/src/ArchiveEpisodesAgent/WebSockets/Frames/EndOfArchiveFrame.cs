/*
 * Frame subclass built with stream type Archive and null remaining arguments, so it can be told
 * apart from other frames by its type.
 */
using Gardalor.Network.WebSockets.Enums;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveEpisodesAgent.WebSockets.Frames
{
    public class EndOfArchiveFrame : RawFrameWrapper
    {
        public EndOfArchiveFrame()
            : base(StreamTypeE.Archive, null, null)
        {
        }
    }
}
