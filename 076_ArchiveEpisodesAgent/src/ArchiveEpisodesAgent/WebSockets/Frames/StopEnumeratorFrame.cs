/*
 * Frame subclass built with stream type StreamClosed and null remaining arguments, so it can be
 * told apart from other frames by its type.
 */
using Gardalor.Network.WebSockets.Enums;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveEpisodesAgent.WebSockets.Frames
{
    public class StopEnumeratorFrame : RawFrameWrapper
    {
        public StopEnumeratorFrame()
            : base(StreamTypeE.StreamClosed, null, null)
        {
        }
    }
}
