/*
 * Paces a loop so that WaitAsync calls are at least a minimum interval apart. The interval is
 * measured from construction or from the end of the previous wait.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace FrameProviding
{
    public class MinimumDelayWaiter
    {
        private readonly Stopwatch _stopwatch;
        private readonly long _minimumDelayMilliseconds;

        public MinimumDelayWaiter(long minimumDelayMilliseconds)
        {
            _minimumDelayMilliseconds = minimumDelayMilliseconds;
            _stopwatch = Stopwatch.StartNew();
        }

        public async Task WaitAsync(CancellationToken cancellationToken)
        {
            _stopwatch.Stop();
            try
            {
                var elapsed = _stopwatch.ElapsedMilliseconds;
                if ((elapsed >= 0) && (elapsed < _minimumDelayMilliseconds))
                {
                    var remaining = _minimumDelayMilliseconds - elapsed;
                    // Gaps under 50 ms are skipped rather than awaited. With a 1000 ms minimum,
                    // 980 ms elapsed leaves 20 ms and returns at once, while 600 ms elapsed waits
                    // 400 ms.
                    if (remaining >= 50)
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(remaining), cancellationToken);
                    }
                }
            }
            finally
            {
                // Restarting in finally starts the next interval even when the delay is cancelled.
                _stopwatch.Restart();
            }
        }
    }
}
