using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Gardalor.Util
{
    /// <summary>
    /// Runs actions on its own background threads in the order given. With a queue limit above
    /// zero, an action offered while the queue is full is dropped (and false returned).
    /// </summary>
    public class AsyncExecutor : IDisposable
    {
        private readonly string name;
        private readonly int queueLimit;
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<Thread> threads = new List<Thread>();
        private bool stopped;

        public AsyncExecutor(string name, int threadCount, int queueLimit)
        {
            this.name = name;
            this.queueLimit = queueLimit;
            for (int i = 0; i < Math.Max(1, threadCount); i++)
            {
                var thread = new Thread(Work) { IsBackground = true, Name = name };
                threads.Add(thread);
                thread.Start();
            }
        }

        public int Count
        {
            get { lock (queue) return queue.Count; }
        }

        public bool ExecuteAsync(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            lock (queue)
            {
                if (stopped || (queueLimit > 0 && queue.Count >= queueLimit))
                    return false;
                queue.Enqueue(action);
                Monitor.Pulse(queue);
                return true;
            }
        }

        private void Work()
        {
            while (true)
            {
                Action action;
                lock (queue)
                {
                    while (queue.Count == 0 && !stopped)
                        Monitor.Wait(queue);
                    if (queue.Count == 0)
                        return;
                    action = queue.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Trace.TraceError("{0}: {1}", name, e);
                }
            }
        }

        /// <summary>
        /// Runs what is queued, then ends the threads; waits for them up to the timeout.
        /// </summary>
        public bool Stop(int timeoutMs)
        {
            lock (queue)
            {
                stopped = true;
                Monitor.PulseAll(queue);
            }
            bool all = true;
            foreach (var thread in threads)
                all &= thread.Join(timeoutMs);
            return all;
        }

        public void Dispose()
        {
            Stop(5000);
        }
    }
}
