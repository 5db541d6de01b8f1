/*
 * Limits concurrent work with a system Semaphore whose initial and maximum counts are both
 * MaxReadCount. Each Chunk call returns a SemaphoreSlot that takes one count in its constructor
 * and returns it on Dispose, so callers hold it in a using block. With Enable off, no semaphore is
 * created and slots neither wait nor release.
 */
using Gardalor.Archiving;
using System;
using System.Threading;

namespace ArchiveStorage
{
    internal class SemaphoreLimiter: IChunkProvider
    {
        private readonly SemaphoreOptions settings;
        private readonly Semaphore semaphoreWrite;

        public SemaphoreLimiter(SemaphoreOptions settings)
        {
            this.settings = settings;
            if (this.settings.Enable)
            {
                this.semaphoreWrite = new Semaphore(settings.MaxReadCount, settings.MaxReadCount);
            }
        }

        public SemaphoreSlot Chunk()
        { return new SemaphoreSlot(this.semaphoreWrite, this.settings); }

        /// <summary>
        /// The timeout is in milliseconds; Chunk() uses settings.TimeOutMs instead.
        /// </summary>
        public SemaphoreSlot Chunk(int timout)
        { return new SemaphoreSlot(this.semaphoreWrite, this.settings, timout); }
    }

    internal class SemaphoreSlot: IDisposable
    {
        private readonly Semaphore semaphore;
        private readonly bool isSemaphoreGot;
        private readonly SemaphoreOptions settings;

        internal SemaphoreSlot(Semaphore semaphore, SemaphoreOptions settings, int timout)
        {
            this.settings = settings;
            this.semaphore = semaphore;

            if (settings.Enable)
            {
                this.isSemaphoreGot = this.semaphore.WaitOne(timout);

                // Throwing here leaves the caller with no slot to dispose, so no count is released
                // that was not taken.
                if (this.isSemaphoreGot == false)
                {
                    throw new TimeoutException("Long expectation in semaphore.");
                }
            }
        }

        internal SemaphoreSlot(Semaphore semaphore, SemaphoreOptions settings): this(semaphore, settings, settings.TimeOutMs)
        { }

        public void Dispose()
        {
            if (this.settings.Enable && this.isSemaphoreGot)
            {
                this.semaphore.Release();
            }
        }
    }
}
