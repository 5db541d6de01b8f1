/*
 * Holds the file addresses of one drive in insertion order and reports the header Name time of the
 * first one.
 */
namespace ArchiveStorage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    internal class DriveFileList
    {
        #region Fields

        private readonly List<IntPtr> _checksums = new List<IntPtr>();

        #endregion

        #region Public methods

        public void Add(ArchivePointer chunk)
        {
            var IdChunk = chunk.Address;
            _checksums.Add(IdChunk);
        }

        public void Remove(ArchivePointer chunk)
        {
            var IdChunk = chunk.Address;
            _checksums.Remove(IdChunk);
        }

        public bool TryGetOldest(out DateTime minFfs)
        {
            minFfs = DateTime.MaxValue;
            // When empty, returns false with MaxValue; otherwise reads the record at index 0 and
            // returns its Name time, which is the oldest only if files were added in time order.
            if ( Enumerable.Any(_checksums) )
            {
                var chunk = EntryRecord.Read(_checksums[0]);
                minFfs = chunk.FileHeader.Name.Time;
                return true;
            }

            return false;
        }
        #endregion
    }
}
