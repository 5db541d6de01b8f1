using System.Diagnostics;
using System.Threading;

namespace ServerCore
{
    /// <summary>
    /// Paces a sender to real time: each InsertDelay waits until one interval has passed since the
    /// previous one (no wait when the sender is already late).
    /// </summary>
    public class DelayMaker
    {
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly int intervalMs;
        private long nextMs;

        public DelayMaker(int intervalMs)
        {
            this.intervalMs = intervalMs;
        }

        /// <summary>Time already spent before the first send: the first wait is that much shorter.</summary>
        public void SetIdleIntervalMs(int ms) => nextMs -= ms;

        public void InsertDelay()
        {
            nextMs += intervalMs;
            var wait = nextMs - clock.ElapsedMilliseconds;
            if (wait > 0)
                Thread.Sleep((int)wait);
            else
                nextMs = clock.ElapsedMilliseconds;
        }
    }
}
