using System;
using System.Threading.Tasks;

namespace ServerCore
{
    public static class TaskCompletionSourceExtensions
    {
        /// <summary>The result, when it comes within the time; else (or when cancelled) TimeoutException.</summary>
        public static async Task<T> WaitAsync<T>(this TaskCompletionSource<T> source, int timeoutMs)
        {
            var finished = await Task.WhenAny(source.Task, Task.Delay(timeoutMs)).ConfigureAwait(false);
            if (finished != source.Task || source.Task.IsCanceled)
                throw new TimeoutException("No answer within " + timeoutMs + " ms.");
            return await source.Task.ConfigureAwait(false);
        }
    }
}
