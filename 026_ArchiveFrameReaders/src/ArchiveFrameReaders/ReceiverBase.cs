using System;
using Gardalor.Archiving;
using Gardalor.Util;

namespace ArchiveFrameReaders
{
    /// <summary>
    /// A worker that serves one archive request on its own thread: Start runs Run with the
    /// request's parameters, Stop asks it to end.
    /// </summary>
    public abstract class ReceiverBase
    {
        protected const int WAIT_STATE = 10;

        protected readonly ArchiveFramesReceiverParams chanParams;

        protected readonly ArchiveJobContext chanOutQueue;

        protected readonly int BufferMaxCapacity;

        private volatile bool isStopper;

        private ThreadWrapper thread;

        protected ReceiverBase(ArchiveFramesReceiverParams chanParams, ArchiveJobContext outQueue, int bufferMaxCapacity)
        {
            this.chanParams = chanParams ?? throw new ArgumentNullException(nameof(chanParams));
            chanOutQueue = outQueue ?? throw new ArgumentNullException(nameof(outQueue));
            BufferMaxCapacity = bufferMaxCapacity;
        }

        public bool IsStopper => isStopper;

        public void Start()
        {
            thread = ThreadWrapper.RunWithParameter(chanParams, Run, $"{GetType().Name}. sessionId={chanParams.SessionId}");
        }

        public void Stop()
        {
            isStopper = true;
        }

        public bool Join(int timeoutMs)
        {
            return thread == null || thread.Join(timeoutMs);
        }

        protected abstract void Run(ThreadArgs args);
    }
}
