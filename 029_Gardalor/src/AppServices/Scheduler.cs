using System.Collections.Generic;
using System.Threading;

namespace AppServices
{
	/// <summary>
	/// A scheduler that holds back the timers started on it until it is started itself.
	/// </summary>
	public class Scheduler : IScheduler
	{
		private readonly object _sync = new object();
		private readonly List<IPeriodicTimer> _waiting = new List<IPeriodicTimer>();
		private bool _started;

		public bool IsStarted
		{
			get { lock (_sync) return _started; }
		}

		public void Start()
		{
			IPeriodicTimer[] waiting;
			lock (_sync)
			{
				_started = true;
				waiting = _waiting.ToArray();
				_waiting.Clear();
			}
			foreach (var timer in waiting)
				timer.Start();
		}

		/// <summary>
		/// False when the scheduler is not started yet; the timer is then started with it.
		/// </summary>
		public bool TryStart(IPeriodicTimer timer)
		{
			lock (_sync)
			{
				if (_started)
					return true;
				if (!_waiting.Contains(timer))
					_waiting.Add(timer);
				return false;
			}
		}
	}

	public class SchedulerFactory
	{
		public virtual IScheduler CreateScheduler()
		{
			return new Scheduler();
		}
	}
}
