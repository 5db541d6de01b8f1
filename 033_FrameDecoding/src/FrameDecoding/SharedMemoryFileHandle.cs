/*
 * Maps a named memory-mapped file, created or opened through the service locator, and keeps a raw
 * pointer to a read-write view over its whole size. The pointer stays valid until Dispose releases
 * it and then disposes the view and the file. Dispose runs once under a lock and suppresses
 * finalization, and the finalizer calls it when the object was never disposed.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using Gardalor.Util;

namespace FrameDecoding
{
    internal class SharedMemoryFileHandle : IDisposable
    {
        private readonly IntPtr pointer;

        private readonly MemoryMappedFile memoryMappedFile;

        private readonly MemoryMappedViewStream viewStream;

        private readonly object syncRoot = new object();

        private bool disposed;

        private readonly string name;

        private readonly bool traceFinalization;

        [System.Runtime.CompilerServices.SpecialName]
        public IntPtr GetPointer()
        {
            return pointer;
        }

        public unsafe SharedMemoryFileHandle(string name, SharedMemoryFileMode mode, int size, bool traceFinalization = false)
        {
            this.name = name;
            this.traceFinalization = traceFinalization;
            // Only Create creates a mapping; every other mode opens an existing mapping of that
            // name.
            if (mode == SharedMemoryFileMode.Create)
            {
                memoryMappedFile = SupportServices.ServiceLocator.GetCurrent().GetSystemObjectsFactory().CreateMemoryMappedFile(name, size);
            }
            else
            {
                memoryMappedFile = SupportServices.ServiceLocator.GetCurrent().GetSystemObjectsFactory().OpenMemoryMappedFile(name, size);
            }
            byte* viewPointer = null;
            viewStream = memoryMappedFile.CreateViewStream(0L, size, MemoryMappedFileAccess.ReadWrite);
            // AcquirePointer adds a reference to the view handle, and the matching ReleasePointer
            // is in Dispose, so the handle cannot close under the pointer before then.
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref viewPointer);
            pointer = (IntPtr)viewPointer;
        }

        ~SharedMemoryFileHandle()
        {
            // At process exit the system unmaps the memory, and the view's handle may already be
            // finalized (releasing it then throws, and the log can no longer write).
            if (Environment.HasShutdownStarted)
                return;
            try
            {
                if (traceFinalization)
                {
                    SupportServices.ErrorLog.WriteMessage("Destructor Call ~ SharedMemoryFileHandle (): " + name);
                }
                // Any failure is caught and logged, since an exception escaping a finalizer would
                // end the process.
                Dispose();
            }
            catch (Exception exception)
            {
                SupportServices.ErrorLog.WriteException(exception, "~SharedMemoryFileHandle");
            }
        }

        public void Dispose()
        {
            lock (syncRoot)
            {
                if (!disposed)
                {
                    // The flag is set first under syncRoot, so a concurrent or repeated Dispose,
                    // including one from the finalizer, does nothing.
                    disposed = true;
                    viewStream?.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream?.Dispose();
                    memoryMappedFile?.Dispose();
                    GC.SuppressFinalize(this);
                }
            }
        }
    }
}
