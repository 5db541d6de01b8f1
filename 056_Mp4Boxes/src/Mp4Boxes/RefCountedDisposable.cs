/*
 * Shares one IDisposable among several holders by counting references. The creator holds the first
 * reference, and AddReference adds more. Dispose runs in the Release call that brings the count to
 * zero.
 */
using System;
using System.Threading;
using Mp4Boxes;

namespace Mp4Boxes
{
    internal class RefCountedDisposable<T> where T:IDisposable
    {
        private int referenceCount;

        private bool isDisposed;

        private readonly T wrappedObject;

        public T Value
        {
            get
            {
                if (isDisposed)
                {
                    throw new ObjectDisposedException("The object is already destroyed");
                }
                return wrappedObject;
            }
        }

        public RefCountedDisposable(T wrapped)
        {
            wrappedObject = wrapped;
            referenceCount = 1;
        }

        public int AddReference()
        {
            return Interlocked.Increment(ref referenceCount);
        }

        public int Release()
        {
            // Interlocked makes each concurrent call see a distinct count, so exactly one Release
            // call reaches zero and disposes.
            int num = Interlocked.Decrement(ref referenceCount);
            if (num == 0)
            {
                // The flag is set before Dispose runs, so Value throws ObjectDisposedException
                // even if Dispose fails.
                isDisposed = true;
                try
                {
                    wrappedObject.Dispose();
                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    LogHelper.LogErrorDetailed(exception, "An error occurred in the destruction of the object", "{DF566209-A95E-4D33-B1FE-8E7F14E6B2CC}");
                }
            }
            return num;
        }
    }
}
