using System.Collections.Generic;

namespace Mp4Boxes
{
    /// <summary>
    /// Base comparer of device records that compares records of a given kind only
    /// </summary>
    public abstract class ComparerBase<T> : IComparer<ArchiveReadContext.IDeviceRecord> where T : class
    {
        protected abstract int Compare(T x, T y);

        /// <summary>
        /// Records that are not of type T compare as equal, so they keep no defined order relative
        /// to one another.
        /// </summary>
        public int Compare(ArchiveReadContext.IDeviceRecord x, ArchiveReadContext.IDeviceRecord y)
        {
            T first = x as T;
            T second = y as T;
            if (first == null || second == null)
            {
                return 0;
            }

            return Compare(first, second);
        }
    }
}
