using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using System;
using System.Threading;
using Gardalor.Util;

namespace FrameDecoding
{
    /// <summary>
    /// Cross-process lock built on a named auto-reset event: signaled means free, and the wait of
    /// a Rent takes it, letting one waiter through per release. Where named events stay inside one
    /// process (Mono), the lock is a NamedFileLock of the same name instead.
    /// </summary>
    class NamedEventSync : IFrameBufferPool, IDisposable
    {
        private readonly EventWaitHandle _eventWaitHandle;
        private readonly NamedFileLock _fileLock;
        private readonly NamedFileLock _creatorMark;

        public NamedEventSync(string name, SharedMemoryFileMode fileMode)
        {
            if (NamedFileLock.IsNeeded)
            {
                // The creating side marks that it lives; opening fails without it, as the event
                // open does when nobody created the event.
                if (fileMode == SharedMemoryFileMode.Create)
                {
                    _creatorMark = NamedFileLock.Hold(name + "_created", false);
                }
                else if (!NamedFileLock.IsHeld(name + "_created"))
                {
                    throw new WaitHandleCannotBeOpenedException("No synchronization object " + name);
                }
                _fileLock = new NamedFileLock(name);
                return;
            }
            // Only the creating side starts the event as signaled; the other side opens the
            // existing one.
            _eventWaitHandle = fileMode == SharedMemoryFileMode.Create
                ? NamedEventFactory.CreateNamedEvent(name, true)
                : NamedEventFactory.OpenNamedEvent(name);
        }

        public AccessGuard Rent(int timeout)
        {
            bool r;
            try
            {
                if (_fileLock != null)
                {
                    if (!_fileLock.TryAcquire(timeout))
                    {
                        throw new TimeoutException("Opening the synchronization object.");
                    }
                    return new AccessGuard(_fileLock);
                }
                r = _eventWaitHandle.WaitOne(timeout);
            }
            catch (ObjectDisposedException)
            {
                // A disposed handle is reported as a timeout, so callers only need to handle
                // TimeoutException.
                r = false;
            }

            if (!r)
            {
                throw new TimeoutException("Opening the synchronization object.");
            }

            // The event resets itself as the wait passes, so no other process passes before this
            // Reset; the Reset only keeps it taken.
            _eventWaitHandle.Reset();
            return new AccessGuard(_eventWaitHandle);
        }

        public void Dispose()
        {
            _eventWaitHandle?.Dispose();
            _fileLock?.Dispose();
            _creatorMark?.Dispose();
        }
    }
}
