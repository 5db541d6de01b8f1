/*
 * Marker frame that FramesEnumeratorsGenerator posts when an enumerator is removed.
 */
using Gardalor.RealTimeFrameProviding;
namespace ArchiveEpisodesAgent.WebSockets.Frames
{
    public class StopEnumeratorFrame  : RawFrameWrapper
    {
        public StopEnumeratorFrame() 
        {
        }
    }
}
