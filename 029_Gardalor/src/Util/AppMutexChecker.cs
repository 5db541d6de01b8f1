using System.Threading;

namespace Gardalor.Util
{
	/// <summary>
	/// Tells whether a program is running by the named mutex it holds while it runs (the decoding
	/// server, its clients and the embedded server mark themselves this way).
	/// </summary>
	public static class AppMutexChecker
	{
		public static bool IsAppRunning(string mutexName)
		{
			Mutex mutex;
			if (!Mutex.TryOpenExisting(mutexName, out mutex))
				return false;
			mutex.Dispose();
			return true;
		}
	}
}
