using System;

namespace Gardalor.Config
{
    /// <summary>
    /// Keeps the times of a frame flow moving forward: a time at or before the previous one becomes the
    /// previous one plus one frame period (at the given frame rate).
    /// </summary>
    public class FlowTimeCorrector
    {
        private readonly TimeSpan period;
        private DateTime? last;

        public FlowTimeCorrector(double framesPerSecond)
        {
            period = TimeSpan.FromSeconds(1.0 / framesPerSecond);
        }

        public DateTime CorrecTime(DateTime time)
        {
            var corrected = last.HasValue && time <= last.Value ? last.Value + period : time;
            last = corrected;
            return corrected;
        }
    }
}
