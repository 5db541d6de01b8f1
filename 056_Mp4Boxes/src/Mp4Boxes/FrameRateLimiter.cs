using System;

using Gardalor.Frames;

namespace Mp4Boxes
{
    /// <summary>
    /// Synchronizes frame delivery to remote clients according to timestamps.
    /// </summary>
    public class FrameRateLimiter
    {
        public delegate void FrameHandler(RawFrame frame);

        public FrameRateLimiter(double speedRatio, FrameHandler sendToNetworkAction)
        {
            _speedRatio = speedRatio;
            _sendToNetworkAction = sendToNetworkAction;
        }

        /// <summary>
        /// Receives frame and sends it to network after awaiting its presentation time.
        /// </summary>
        public void ProcessFrame(RawFrame frame)
        {
            if (_lastFrameTimeStamp == null)
            {
                _lastFrameTimeStamp = frame.TimeStamp;
                _prevSleepTime = Environment.TickCount;
            }
            else
            {
                // Abs allows timestamps that go backwards. Example: 40 ms apart at speedRatio 2
                // gives 20 ms.
                var timeSpanBetweenFramesInMs = Math.Abs((frame.TimeStamp - _lastFrameTimeStamp.Value).TotalMilliseconds) / _speedRatio;

                _lastFrameTimeStamp = frame.TimeStamp;

                // Environment.TickCount wraps around after about 24.9 days; Abs keeps the elapsed
                // value non-negative.
                var abs = Math.Abs(Environment.TickCount - _prevSleepTime);
                // Time spent since the previous send is subtracted, so slow processing does not
                // add to the pacing.
                var timeToSleepMs = (int)(timeSpanBetweenFramesInMs - abs);
                if (timeToSleepMs > 0)
                {
                    if (timeToSleepMs > 1000) // can only occur if System time had been corrected!
                        timeToSleepMs = 1000;

                    ThreadWorker.SleepMilliseconds(timeToSleepMs);
                }
                // The reference is taken after sleeping, so the next interval measures from the
                // actual send.
                _prevSleepTime = Environment.TickCount;
            }
            
            _sendToNetworkAction(frame);
        }

        private readonly double _speedRatio;
        private int _prevSleepTime;
        private DateTime? _lastFrameTimeStamp;
        private readonly FrameHandler _sendToNetworkAction;
    }
}
