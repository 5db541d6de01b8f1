using System;
using System.Threading;
using Scheduling;

namespace AppServices
{
	/// <summary>
	/// Calls the handler after the interval, and again every interval when the schedule repeats.
	/// A handler that throws is logged; the timer goes on.
	/// </summary>
	public class PeriodicTimer : IPeriodicTimer, IDisposable
	{
		private readonly TimeSpan _interval;
		private readonly Schedule _schedule;
		private readonly EventHandler _handler;
		private readonly Scheduler _scheduler;
		private readonly object _sync = new object();
		private Timer _timer;

		public PeriodicTimer(TimeSpan interval, Schedule schedule, EventHandler handler, IScheduler scheduler)
		{
			_interval = interval;
			_schedule = schedule ?? new Schedule(false);
			_handler = handler ?? throw new ArgumentNullException(nameof(handler));
			_scheduler = scheduler as Scheduler;
		}

		public void Start()
		{
			if (_scheduler != null && !_scheduler.TryStart(this))
				return;
			lock (_sync)
			{
				_timer?.Dispose();
				_timer = new Timer(OnTick, null, _interval, _schedule.IsRepeating ? _interval : Timeout.InfiniteTimeSpan);
			}
		}

		public void Stop()
		{
			lock (_sync)
			{
				_timer?.Dispose();
				_timer = null;
			}
		}

		public void Dispose()
		{
			Stop();
		}

		private void OnTick(object state)
		{
			try
			{
				_handler(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Timer handler failed");
			}
		}
	}

	public class TimerFactory
	{
		public virtual IPeriodicTimer CreateTimer(TimeSpan interval, Schedule schedule, EventHandler handler, IScheduler scheduler)
		{
			return new PeriodicTimer(interval, schedule, handler, scheduler);
		}
	}
}
