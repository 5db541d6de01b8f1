using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Gardalor.Util
{
	/// <summary>
	/// Work started together (one task each, named for its purpose) and awaited together; a failure
	/// of any of them reaches the one who waits. Clear forgets the tasks started so far.
	/// </summary>
	public class TaskAggregator
	{
		private readonly List<Task> _tasks = new List<Task>();

		public void StartNew(string name, Action action)
		{
			var task = Task.Factory.StartNew(action, TaskCreationOptions.LongRunning);
			lock (_tasks)
				_tasks.Add(task);
		}

		private Task[] Tasks()
		{
			lock (_tasks)
				return _tasks.ToArray();
		}

		public Task WhenAll() => Task.WhenAll(Tasks());

		/// <summary>False when the time (ms, -1 without limit) ran out first.</summary>
		public bool WaitAll(int timeoutMs) => Task.WaitAll(Tasks(), timeoutMs);

		public async Task<bool> WaitAllAsync(int timeoutMs)
		{
			var all = WhenAll();
			if (timeoutMs < 0)
			{
				await all.ConfigureAwait(false);
				return true;
			}
			if (await Task.WhenAny(all, Task.Delay(timeoutMs)).ConfigureAwait(false) != all)
				return false;
			await all.ConfigureAwait(false);
			return true;
		}

		public void Clear()
		{
			lock (_tasks)
				_tasks.Clear();
		}
	}
}
