using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Gardalor
{
    /// <summary>
    /// A DataQueue that can also be awaited: DequeueAsync waits for the next item without holding a thread.
    /// </summary>
    public class AsyncDataQueue<T> : DataQueue<T>
    {
        public AsyncDataQueue(int maxItemsSize, bool needFullDecode = false, bool isVisualizatorQueue = false)
            : base(maxItemsSize, needFullDecode, isVisualizatorQueue)
        {
        }

        public async Task<T> DequeueAsync(CancellationToken cancellationToken)
        {
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (IsDisposed)
                    return default(T);
                WaitHandle handle;
                // The handle comes only with an empty queue (a struct item can't tell that by null).
                var item = Dequeue(out handle);
                if (handle == null)
                    return item;
                await WaitAsync(handle, cancellationToken).ConfigureAwait(false);
            }
        }

        private static Task WaitAsync(WaitHandle handle, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            var registration = ThreadPool.RegisterWaitForSingleObject(handle, (s, timedOut) => tcs.TrySetResult(true), null, 500, true);
            var cancel = cancellationToken.Register(() => tcs.TrySetCanceled());
            return tcs.Task.ContinueWith(t =>
            {
                registration.Unregister(null);
                cancel.Dispose();
                cancellationToken.ThrowIfCancellationRequested();
            });
        }
    }
}
