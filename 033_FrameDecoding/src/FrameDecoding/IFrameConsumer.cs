/*
 * Receives each decoded frame together with its status, and reports the length of its queue.
 */
using Gardalor.RealTimeFrameProviding;

namespace FrameDecoding
{
    internal interface IFrameConsumer
    {
        void OnFrameReceived(Gardalor.DecodingSystem.DecodedFrameStatus p0, Contracts.DecodedFrame p1);

        int QueueLength { get; }
    }
}
