using System.Threading;

namespace Gardalor.Util
{
	/// <summary>
	/// Tells whether a program is running by the named mutex it holds while it runs (the decoding
	/// server, its clients and the embedded server mark themselves this way). Where named mutexes
	/// stay inside one process (Mono), they also hold the NamedFileLock of that name, which is checked.
	/// </summary>
	public static class AppMutexChecker
	{
		public static bool IsAppRunning(string mutexName)
		{
			Mutex mutex;
			if (!Mutex.TryOpenExisting(mutexName, out mutex))
				return NamedFileLock.IsNeeded && NamedFileLock.IsHeld(mutexName);
			mutex.Dispose();
			return true;
		}
	}
}
