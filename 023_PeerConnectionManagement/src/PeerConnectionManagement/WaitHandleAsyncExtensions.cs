// An awaitable WaitOne (055 keeps the same one as ServerCore.WaitHandleExtensions).
using System.Threading;
using System.Threading.Tasks;

namespace PeerConnectionManagement
{
	internal static class WaitHandleAsyncExtensions
	{
		/// <summary>
		/// Completes with true once the handle is signalled; a cancelled token cancels the task
		/// (TaskCanceledException).
		/// </summary>
		public static Task<bool> WaitOneAsync(this WaitHandle handle, CancellationToken cancellationToken)
		{
			var completion = new TaskCompletionSource<bool>();
			var registration = ThreadPool.RegisterWaitForSingleObject(handle, (state, timedOut) => completion.TrySetResult(!timedOut), null, Timeout.Infinite, true);
			var cancelRegistration = cancellationToken.Register(() => completion.TrySetCanceled());
			completion.Task.ContinueWith(_ =>
			{
				registration.Unregister(null);
				cancelRegistration.Dispose();
			});
			return completion.Task;
		}
	}
}
