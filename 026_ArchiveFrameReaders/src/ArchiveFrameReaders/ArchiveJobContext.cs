using System.Collections.Generic;
using System.Threading;

namespace ArchiveFrameReaders
{
    /// <summary>
    /// The output of one archive read job: the status messages in order, whether there is room for
    /// more, and whether the job has finished.
    /// </summary>
    public class ArchiveJobContext
    {
        private readonly object syncRoot = new object();
        private readonly Queue<ArchiveStatusMessage> results = new Queue<ArchiveStatusMessage>();
        private readonly int capacity;
        private readonly ManualResetEventSlim finished = new ManualResetEventSlim(false);

        public ArchiveJobContext(int capacity)
        {
            this.capacity = capacity;
        }

        public bool IsFinished => finished.IsSet;

        public int Count
        {
            get { lock (syncRoot) return results.Count; }
        }

        /// <summary>
        /// True when the consumer has taken enough results for the job to add more.
        /// </summary>
        public bool WaitOne()
        {
            lock (syncRoot)
            {
                if (results.Count < capacity)
                    return true;
                Monitor.Wait(syncRoot, 100);
                return results.Count < capacity;
            }
        }

        /// <summary>
        /// Keeps a copy of the message: the caller may dispose its own afterwards.
        /// </summary>
        public void EnqueueResult(ArchiveStatusMessage message)
        {
            lock (syncRoot)
            {
                results.Enqueue(message.Copy());
                Monitor.PulseAll(syncRoot);
            }
        }

        public bool TryDequeueResult(out ArchiveStatusMessage message)
        {
            lock (syncRoot)
            {
                message = results.Count > 0 ? results.Dequeue() : null;
                Monitor.PulseAll(syncRoot);
                return message != null;
            }
        }

        public void SetFinished(bool value)
        {
            if (value)
                finished.Set();
            else
                finished.Reset();
        }

        public bool WaitFinished(int timeoutMs)
        {
            return finished.Wait(timeoutMs);
        }
    }
}
