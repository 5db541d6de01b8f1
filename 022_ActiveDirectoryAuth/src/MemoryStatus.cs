/*
 * Plain holder for total and free memory, which SystemMemoryReader fills in bytes. Both values
 * stay 0 until set, and nothing here checks them.
 */
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class MemoryStatus : IMemoryStatus
    {
        private long totalBytes;
        private long freeBytes;

        public long GetTotalBytes()
        {
            return totalBytes;
        }

        public void SetTotalBytes(long bytes)
        {
            totalBytes = bytes;
        }

        public long GetFreeBytes()
        {
            return freeBytes;
        }

        public void SetFreeBytes(long bytes)
        {
            freeBytes = bytes;
        }
    }
}
