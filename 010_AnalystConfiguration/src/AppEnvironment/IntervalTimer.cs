using System;
using System.Collections.Generic;
using System.Linq;

namespace AppEnvironment
{
    [Serializable]

    public class IntervalTimer<T>
    {
        private readonly object _owner;
        private readonly double _intervalMs;
        private System.Threading.Timer _timer;
        private volatile bool _stopped;

        public IntervalTimer(object owner, double intervalMs)
        {
            _owner = owner;
            _intervalMs = intervalMs;
        }

        /// <summary>
        /// Every interval, counted from the end of the last round (a slow check never overlaps the next), asks the owner,
        /// a periodic checker, for the availability of each id it watches (its ServerIds, its GetAvailability) and then
        /// runs the action for that id.
        /// </summary>
        public IntervalTimer<T> Start(Action<Guid> action)
        {
            _timer = new System.Threading.Timer(_ => Round(action), null, TimeSpan.FromMilliseconds(_intervalMs), System.Threading.Timeout.InfiniteTimeSpan);
            return this;
        }

        private void Round(Action<Guid> action)
        {
            try
            {
                dynamic owner = _owner;
                // a copy: the owner refills its list on another thread
                foreach (var id in ((IEnumerable<Guid>)owner.ServerIds).ToArray())
                {
                    if (_stopped)
                        return;
                    try
                    {
                        owner.GetAvailability(id);
                        action(id);
                    }
                    catch (Exception e)
                    {
                        ErrorLog.LogException(e, "EXC: periodic check of " + id);
                    }
                }
            }
            finally
            {
                if (!_stopped)
                    _timer?.Change(TimeSpan.FromMilliseconds(_intervalMs), System.Threading.Timeout.InfiniteTimeSpan);
            }
        }

        public void Stop()
        {
            _stopped = true;
            _timer?.Dispose();
        }
    }
}
