using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>A bounded frame queue for one reader (oldest frames dropped when full); the second value is kept for a blocking wait, in frames.</summary>
    public class FrameQueueOptions : DataQueue<FrameRef>
    {
        public FrameQueueOptions(int capacity, int waitFrames)
            : base(capacity)
        {
            WaitFrames = waitFrames;
        }

        public int WaitFrames { get; }
    }
}
