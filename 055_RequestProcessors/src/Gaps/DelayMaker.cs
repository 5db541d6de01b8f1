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
        private int intervalMs;
        private long nextMs;

        public DelayMaker(int intervalMs)
        {
            this.intervalMs = intervalMs;
        }

        public void SetIdleIntervalMs(int ms) => intervalMs = ms;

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
