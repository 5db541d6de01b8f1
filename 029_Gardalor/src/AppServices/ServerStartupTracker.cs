using System;
using System.Diagnostics;

namespace AppServices
{
	/// <summary>
	/// Measures the server's start: from process start to Complete.
	/// </summary>
	public static class ServerStartupTracker
	{
		private static volatile bool _complete;

		public static bool IsComplete => _complete;

		public static void Complete()
		{
			if (_complete)
				return;
			_complete = true;
			var started = Process.GetCurrentProcess().StartTime;
			Logger.Info("Server start complete in " + (DateTime.Now - started).TotalSeconds.ToString("0.0") + " s");
		}
	}
}
