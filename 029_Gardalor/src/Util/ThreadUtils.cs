/*
 * Holds a fixed stack size constant and a sleep that ends quietly if the thread is interrupted.
 */
using System.Threading;

namespace Gardalor.Util
{
	public static class ThreadUtils
	{
		public static readonly int ThreadMaxStackSize = 102400;

		public static void SleepSmart(int msTimeout)
		{
			try
			{
				Thread.Sleep(msTimeout);
			}
			catch (ThreadInterruptedException)
			{
			}
		}
	}
}
