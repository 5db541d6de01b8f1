using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class IntervalTimer<T>
    {
        private readonly object _owner;
        private readonly double _intervalMs;
        private System.Threading.Timer _timer;

        public IntervalTimer(object owner, double intervalMs)
        {
            _owner = owner;
            _intervalMs = intervalMs;
        }

        /// <summary>Runs the action every interval on the thread pool, with the owner's id argument left empty.</summary>
        public IntervalTimer<T> Start(Action<Guid> action)
        {
            _timer = new System.Threading.Timer(_ => action(Guid.Empty), null, TimeSpan.FromMilliseconds(_intervalMs), TimeSpan.FromMilliseconds(_intervalMs));
            return this;
        }

        public void Stop()
        {
            _timer?.Dispose();
        }
    }
}
