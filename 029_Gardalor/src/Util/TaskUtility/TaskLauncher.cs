using System;
using System.Threading.Tasks;
using AppServices;

namespace Gardalor.Util.TaskUtility
{
	/// <summary>
	/// Starts work off the caller's thread. Work given an error message has its errors logged under
	/// that message instead of thrown; a cancelled task is not an error.
	/// </summary>
	public static class TaskLauncher
	{
		public static Task LaunchTask(Func<Task> action, string errorMessage)
		{
			return Task.Run(async () =>
			{
				try
				{
					await action().ConfigureAwait(false);
				}
				catch (OperationCanceledException)
				{
				}
				catch (Exception ex)
				{
					Logger.LogException(ex, errorMessage);
				}
			});
		}

		public static Task LaunchTask(Action action, string errorMessage)
		{
			return LaunchTask(() =>
			{
				action();
				return Task.FromResult(0);
			}, errorMessage);
		}

		/// <summary>
		/// Runs the work on its own thread; errors are logged under the message.
		/// </summary>
		public static Task RunLongRunningTaskAsync(Action action, string errorMessage)
		{
			return Task.Factory.StartNew(() =>
			{
				try
				{
					action();
				}
				catch (OperationCanceledException)
				{
				}
				catch (Exception ex)
				{
					Logger.LogException(ex, errorMessage);
				}
			}, TaskCreationOptions.LongRunning);
		}

		/// <summary>
		/// Runs the work on its own thread and gives its result; errors reach the awaiting caller.
		/// </summary>
		public static Task<T> RunLongRunningTaskAsync<T>(Func<T> func)
		{
			return Task.Factory.StartNew(func, TaskCreationOptions.LongRunning);
		}

		/// <summary>
		/// Waits for asynchronous work from synchronous code, on the thread pool so that the caller's
		/// context cannot deadlock it; errors are thrown to the caller.
		/// </summary>
		public static T RunTaskSynchronously<T>(Func<Task<T>> func)
		{
			return Task.Run(func).GetAwaiter().GetResult();
		}
	}
}
