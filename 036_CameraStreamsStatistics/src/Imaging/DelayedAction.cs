using System;
using System.Threading;

namespace Imaging
{
	/// <summary>
	/// Runs an action once after a delay unless it is cancelled (or stopped) first. Starting again
	/// restarts the delay.
	/// </summary>
	public class DelayedAction
	{
		private readonly string _name;
		private readonly Action _action;
		private readonly object _sync = new object();
		private Timer _timer;

		public DelayedAction(string name, Action action)
		{
			_name = name;
			_action = action ?? throw new ArgumentNullException(nameof(action));
		}

		public void Start(int delayMilliseconds)
		{
			lock (_sync)
			{
				_timer?.Dispose();
				_timer = new Timer(OnTimer, null, delayMilliseconds, Timeout.Infinite);
			}
		}

		public void Cancel()
		{
			lock (_sync)
			{
				_timer?.Dispose();
				_timer = null;
			}
		}

		public void Stop()
		{
			Cancel();
		}

		private void OnTimer(object state)
		{
			lock (_sync)
			{
				if (_timer == null)
					return;
				_timer.Dispose();
				_timer = null;
			}

			try
			{
				_action();
			}
			catch (Exception exception)
			{
				AppServices.Logger.Error(exception, "Delayed action " + _name + " failed");
			}
		}
	}
}
