using System.Threading;
using System.Threading.Tasks;

namespace ServerCore
{
    public static class WaitHandleExtensions
    {
        /// <summary>Waits for the handle without holding a thread; false when cancelled first.</summary>
        public static Task<bool> WaitOneAsync(this WaitHandle handle, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            var registration = ThreadPool.RegisterWaitForSingleObject(handle, (s, timedOut) => tcs.TrySetResult(true), null, Timeout.Infinite, true);
            var cancel = cancellationToken.Register(() => tcs.TrySetResult(false));
            tcs.Task.ContinueWith(t => { registration.Unregister(null); cancel.Dispose(); });
            return tcs.Task;
        }
    }
}
