/*
 * Repeatedly awaits an action and then waits the current interval. SetIntervalMs changes the next
 * wait, and Stop ends the loop at its next check.
 */
using System;
using System.Threading.Tasks;

namespace MonitoringAgent
{
    class PeriodicTaskRunner
    {
        private readonly Func<Task> _action;
        private volatile bool _isStopped;

        private int _interval;
        public PeriodicTaskRunner(Func<Task> action, int interval)
        {
            SetIntervalMs(interval);
            _action = action;
        }

        #region - methods -

        public int GetIntervalMs()
        {
            return _interval;
        }

        public void SetIntervalMs(int interval)
        {
            _interval = interval;
        }

        /// <summary>
        /// Stop is seen only at the top of each pass, after the running action and its delay
        /// finish. There is no catch here, so a faulted task from _action ends the loop.
        /// </summary>
        public async void StartLoop()
        {
            while (!_isStopped)
            {
                await _action().ConfigureAwait(false);
                await Task.Delay(GetIntervalMs()).ConfigureAwait(false);
            }
        }

        public void Stop()
        {
            _isStopped = true;
        }

        #endregion
    }
}
