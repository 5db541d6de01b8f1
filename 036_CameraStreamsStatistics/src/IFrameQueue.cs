/*
 * Frames go in through EnqueueFrame and HLS chunks come out through ChunkReady. RaiseFinished is
 * the call tied to the Finished event.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace CameraStreamsStatistics
{
    internal interface IFrameQueue : IDisposable
    {
        event Action<HlsChunk> ChunkReady;
        event Action Finished;

        void EnqueueFrame(FrameRef frame);
        void RaiseFinished();
    }
}
