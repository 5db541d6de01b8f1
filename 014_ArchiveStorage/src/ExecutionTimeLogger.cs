/*
 * Wraps a Stopwatch. Start and Stop log the operation name, and Stop adds the elapsed seconds.
 * Nothing is written when logging was disabled in the constructor.
 */
using System.Diagnostics;
using System;

namespace ArchiveStorage
{
	/// <summary>
	/// Записывает в журнал время, прошедшее с вызова Start до вызова Stop, если запись журнала включена. 
	/// </summary>
	class ExecutionTimeLogger : ISyncController
	{
		readonly bool isEnabled;
		readonly ArchiveKeys.ActivityLogger archiveLogger;
		readonly Stopwatch stopwatch = new Stopwatch();

		public ExecutionTimeLogger(ArchiveKeys.ActivityLogger archiveLogger, bool isEnabled)
		{
			this.isEnabled = isEnabled;
			this.archiveLogger = archiveLogger;
		}

		public void Start(string name)
		{
			stopwatch.Start();
			ToLog(name);
		}

		public void Stop(string name)
		{
			stopwatch.Stop();
			ToLogWithTime(name);
		}

		void ToLog(string text)
		{
			if (!isEnabled) { return; }
			Log(text);
		}

		void Log(string text)
		{
			if (!isEnabled) { return; }
			archiveLogger.AppendToLog(text);
		}

		void ToLogWithTime(string text)
		{
			if (isEnabled == false) { return; }

			// Formatting or logging errors go to the error log instead of reaching the caller of
			// Stop.
			try
			{
				// Whole milliseconds are turned into seconds and printed with four decimals; for
				// example, 1234 ms is logged as 1.2340.
				double seconds = stopwatch.ElapsedMilliseconds / 1000.0;

				Log(string.Format("{0} execution time =. {1:0.0000} seconds.", text, seconds));
			}
			catch (Exception exception)
			{
				ArchiveLogs.ErrorLog.HandleException(exception, "Error in forming a string in a log.");
			}
		}
	}
}
