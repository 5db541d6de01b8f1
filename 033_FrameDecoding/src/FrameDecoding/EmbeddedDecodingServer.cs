/*
 * Keeps a cross-process named mutex, "Global\\DecodingServerEmbeddedMutex", open while this object
 * lives, as the mark of a decoding server embedded in this process. Outside design mode, the
 * constructor starts a background loop that tries to open the mutex every 5 seconds until it
 * succeeds or Dispose cancels it. On success, the loop also holds a named file lock of the same
 * name when the platform needs one. Dispose cancels the loop and then releases both handles.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Contracts;

namespace FrameDecoding
{
	internal class EmbeddedDecodingServer : IDisposable
	{
		private Mutex embeddedMutex;
		// The mark other processes see where named mutexes stay in one process (Mono).
		private Gardalor.Util.NamedFileLock embeddedLock;
		private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

		public EmbeddedDecodingServer()
		{
			if(!RuntimeInfo.IsDesignMode())
			{
				Task.Run(StartMutexOpening);
			}
		}

		public void Dispose()
		{
			// Cancelling first ends a retry delay that is still pending before the handles are
			// released; any error during release is reported, not thrown.
			cancellation.Cancel();
			try
			{
				embeddedMutex?.Dispose();
				embeddedLock?.Dispose();
			}
			catch(Exception e)
			{
				ErrorReporter.Report(e, "Error when closing Mutex, which is responsible for the built-in decoding server");
			}
		}

		private async Task OpenMutexAsync()
		{
			try
			{
				// The loop ends on success or on cancellation. A cancelled Task.Delay throws
				// OperationCanceledException, which the empty catch below treats as a normal exit.
				while(!cancellation.Token.IsCancellationRequested)
				{
					Mutex mutex;
					if(TryOpenMutex(out mutex))
					{
						embeddedMutex = mutex;
						// This is left null when no file lock is needed, so the null-conditional
						// call in Dispose skips it.
						embeddedLock = Gardalor.Util.NamedFileLock.IsNeeded ? Gardalor.Util.NamedFileLock.Hold("Global\\DecodingServerEmbeddedMutex", false) : null;
						return;
					}
					await Task.Delay(5000, cancellation.Token).ConfigureAwait(false);
				}
			}
			catch(OperationCanceledException)
			{
			}
			catch(Exception exception)
			{
				ErrorReporter.Report(exception, "Unforeseen error in the opening function of the opening of the embedded decoding server.");
			}
		}

		/// <summary>
		/// Every failure is reported and turned into false, so the caller waits and retries instead
		/// of failing.
		/// </summary>
		private static bool TryOpenMutex(out Mutex mutex)
		{
			mutex = null;
			try
			{
				mutex = SystemMutexFactory.GetInstance().GetMutexProvider().OpenOrCreate("Global\\DecodingServerEmbeddedMutex");
				return true;
			}
			catch(Exception exception)
			{
				ErrorReporter.Report(exception, "Error when opening Mutex, which is responsible for the built-in decoding server.");
				return false;
			}
		}

		private Task StartMutexOpening()
		{
			return OpenMutexAsync();
		}
	}
}
