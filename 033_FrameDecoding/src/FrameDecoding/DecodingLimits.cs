using System;
using System.Collections.Generic;
using System.Linq;

namespace FrameDecoding
{
    /// <summary>Decoding details a subscriber or the channel settings add for the decoder (none here).</summary>
    [Serializable]
    public class AdditionalDecodingInfo
    {
        public static readonly AdditionalDecodingInfo Empty = new AdditionalDecodingInfo();

        /// <summary>MPEG-4 through FFmpeg instead of the IPP decoder.</summary>
        public bool IsUseFFmpegMpeg4 { get; set; }

        /// <summary>H.264 through the IPP decoder instead of FFmpeg.</summary>
        public bool IsUseIpp61H264 { get; set; }

        public Gardalor.Decoders.PlatformInvoke.IppDeinterlacingMethod IppDeinterlacingMethod { get; set; }
    }

    /// <summary>
    /// Lets frames through at most at the given rate (frames per second) by their time stamps; a
    /// rate of 0 or less sets no limit, and a stamp earlier than the last passed one (a jump back)
    /// passes.
    /// </summary>
    internal class FrameRateLimiter
    {
        protected double interval;
        protected DateTime lastPassed = DateTime.MinValue;

        public FrameRateLimiter(double frameRate)
        {
            SetRate(frameRate);
        }

        public void SetRate(double frameRate)
        {
            interval = frameRate > 0 ? 1000d / frameRate : 0;
        }

        public virtual bool CanPass(DateTime time)
        {
            return interval <= 0 || time < lastPassed || (time - lastPassed).TotalMilliseconds >= interval;
        }

        public virtual void MarkPassed(DateTime time)
        {
            lastPassed = time;
        }

        public bool IsAllowed(DateTime time)
        {
            if (!CanPass(time))
            {
                return false;
            }
            MarkPassed(time);
            return true;
        }
    }

    /// <summary>
    /// Keeps the average rate: each pass moves the next due time by one interval from the last due
    /// time (not from the frame), so frames that come a little late do not lower the rate; after a
    /// pause longer than an interval it starts again from the frame.
    /// </summary>
    internal class BurstRateLimiter : FrameRateLimiter
    {
        private DateTime due = DateTime.MinValue;

        public BurstRateLimiter(double frameRate) : base(frameRate)
        {
        }

        public override bool CanPass(DateTime time)
        {
            return interval <= 0 || time < lastPassed || time >= due;
        }

        public override void MarkPassed(DateTime time)
        {
            bool late = due == DateTime.MinValue || time < lastPassed || (time - due).TotalMilliseconds > interval;
            due = (late ? time : due).AddMilliseconds(interval);
            lastPassed = time;
        }
    }

    /// <summary>
    /// At most MaxFrames frames in any WindowMs of frame time; forced frames (key frames) always
    /// pass and are counted.
    /// </summary>
    internal class SlidingWindowLimiter
    {
        private const int MaxFrames = 5;
        private const double WindowMs = 1000;
        private readonly Queue<DateTime> passed = new Queue<DateTime>();

        public bool IsAllowed(DateTime time, bool force)
        {
            while (passed.Count > 0 && ((time - passed.Peek()).TotalMilliseconds >= WindowMs || time < passed.Peek()))
            {
                passed.Dequeue();
            }
            if (!force && passed.Count >= MaxFrames)
            {
                return false;
            }
            passed.Enqueue(time);
            return true;
        }
    }

    /// <summary>
    /// Intervals between frame time stamps of the last windowMs: Avg is their mean in
    /// milliseconds; intervals above maxIntervalMs (gaps) and backward steps are not counted.
    /// </summary>
    internal class DateTimeFlowStatistics
    {
        private readonly double windowMs;
        private readonly int minCount;
        private readonly double maxIntervalMs;
        private readonly Queue<KeyValuePair<DateTime, double>> intervals = new Queue<KeyValuePair<DateTime, double>>();
        private DateTime last = DateTime.MinValue;
        private int lastAddTick;

        public DateTimeFlowStatistics(double windowMs, int minCount, double maxIntervalMs)
        {
            this.windowMs = windowMs;
            this.minCount = minCount;
            this.maxIntervalMs = maxIntervalMs;
        }

        public void Add(DateTime time)
        {
            lastAddTick = Environment.TickCount;
            if (last != DateTime.MinValue)
            {
                double interval = (time - last).TotalMilliseconds;
                if (interval >= 0 && interval <= maxIntervalMs)
                {
                    intervals.Enqueue(new KeyValuePair<DateTime, double>(time, interval));
                }
            }
            last = time;
            while (intervals.Count > 0 && (time - intervals.Peek().Key).TotalMilliseconds > windowMs)
            {
                intervals.Dequeue();
            }
        }

        public double Avg
        {
            get { return intervals.Count == 0 ? 0 : intervals.Average(pair => pair.Value); }
        }

        /// <summary>Enough intervals, and the last frame came within ms.</summary>
        public bool IsStatisticsActual(int ms)
        {
            return intervals.Count >= minCount && unchecked(Environment.TickCount - lastAddTick) <= ms;
        }
    }

    /// <summary>The last capacity values; values above maxValue are not counted.</summary>
    internal class DoubleFlowStatistics
    {
        private readonly int capacity;
        private readonly int minCount;
        private readonly double maxValue;
        private readonly Queue<double> values = new Queue<double>();
        private int lastAddTick;

        public DoubleFlowStatistics(int capacity, int minCount, double maxValue)
        {
            this.capacity = capacity;
            this.minCount = minCount;
            this.maxValue = maxValue;
        }

        public void Add(double value)
        {
            lastAddTick = Environment.TickCount;
            if (value > maxValue)
            {
                return;
            }
            values.Enqueue(value);
            if (values.Count > capacity)
            {
                values.Dequeue();
            }
        }

        public double Max
        {
            get { return values.Count == 0 ? 0 : values.Max(); }
        }

        /// <summary>Enough values, and the last one came within ms.</summary>
        public bool IsStatisticsActual(int ms)
        {
            return values.Count >= minCount && unchecked(Environment.TickCount - lastAddTick) <= ms;
        }
    }
}
