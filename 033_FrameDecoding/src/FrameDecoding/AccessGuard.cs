/*
 * Reference-counted handle on a cross-process lock that is already taken. Holders call
 * AddReference and ReleaseReference. When the count falls back to zero, the guard disposes itself,
 * which sets the wait handle or releases the file lock it was built with. The count starts at
 * zero, so the first AddReference makes it one.
 */
using System;
using System.Threading;

namespace FrameDecoding
{
    class AccessGuard : IDisposable
    {
        public static AccessGuard CreateEmpty()
        {
            return new AccessGuard((EventWaitHandle)null);
        }

        public void AddReference()
        {
            Interlocked.Increment(ref _pid);
        }

        public void ReleaseReference()
        {
            // Only the call that brings the count to exactly zero disposes, so the lock is let go
            // once.
            if (Interlocked.Decrement(ref _pid) == 0)
            {
                Dispose();
            }
        }

        private readonly EventWaitHandle _eventWaitHandle;
        private readonly Gardalor.Util.NamedFileLock _fileLock;
        private readonly object _lock = new object();
        private bool _disposed = false;
        private int _pid;

        public AccessGuard(EventWaitHandle eventWaitHandle)
        {
            _eventWaitHandle = eventWaitHandle;
        }

        public AccessGuard(Gardalor.Util.NamedFileLock fileLock)
        {
            _fileLock = fileLock;
        }

        public void Dispose()
        {
            // ReSharper disable once ArrangeMethodOrOperatorBody
            lock (_lock)
            {
                // A second Dispose throws rather than setting or releasing the lock twice.
                if (_disposed)
                {
                    throw new ObjectDisposedException("The destruction of the already destroyed object.");
                }

                _disposed = true;
                _eventWaitHandle?.Set();
                _fileLock?.Release();
            }
        }
    }
}
