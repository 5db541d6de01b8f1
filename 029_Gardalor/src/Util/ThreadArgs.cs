/*
 * Read-only bundle of a cancellation token and an optional parameter, which is null after the
 * one-argument constructor. IsNotCanceled checks the token on every read.
 */
using System.Threading;

namespace Gardalor.Util
{
	public class ThreadArgs
	{
		public readonly CancellationToken CancellationToken;

		public readonly object Parameter;

		public ThreadArgs(CancellationToken cancellationToken)
		{
			CancellationToken = cancellationToken;
		}

		public ThreadArgs(CancellationToken cancellationToken, object parameter)
		{
			CancellationToken = cancellationToken;
			Parameter = parameter;
		}

		public bool IsNotCanceled => !CancellationToken.IsCancellationRequested;
	}
}
