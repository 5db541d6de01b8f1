using System;
using System.Collections.Generic;
using System.Threading;

namespace AppServices
{
	/// <summary>
	/// Handed to the command handler when the host dispatches it. Terminate ends the run with an exit
	/// code; the stop handlers get that code before the handler is released.
	/// </summary>
	public class CommandRequest
	{
		private readonly object _sync = new object();
		private readonly List<Action<int>> _stopHandlers = new List<Action<int>>();
		private readonly ManualResetEvent _terminated = new ManualResetEvent(false);
		private int _exitCode;
		private string _reason;

		public void AddStopHandler(Action<int> handler)
		{
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));
			lock (_sync)
				_stopHandlers.Add(handler);
		}

		/// <summary>
		/// Asks the host to stop with the exit code. Only the first call counts.
		/// </summary>
		public void Terminate(int exitCode, string reason)
		{
			lock (_sync)
			{
				if (IsTerminated)
					return;
				_exitCode = exitCode;
				_reason = reason;
				Logger.Info("Terminate requested, exit code " + exitCode + ": " + reason);
				_terminated.Set();
			}
		}

		public bool IsTerminated => _terminated.WaitOne(0);

		public int ExitCode => _exitCode;

		public string Reason => _reason;

		internal void WaitForTermination()
		{
			_terminated.WaitOne();
		}

		internal void RunStopHandlers()
		{
			Action<int>[] handlers;
			lock (_sync)
				handlers = _stopHandlers.ToArray();
			foreach (var handler in handlers)
			{
				try
				{
					handler(_exitCode);
				}
				catch (Exception ex)
				{
					Logger.LogException(ex, "Stop handler failed");
				}
			}
		}
	}
}
