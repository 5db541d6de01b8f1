using System;

namespace ArchiveCommon
{
    /// <summary>
    /// A record header in an archive file: where the record starts. The file's own header types
    /// derive from it.
    /// </summary>
    [Serializable]
    public class HeaderRecord
    {
        public HeaderRecord(long position)
        {
            Position = position;
        }

        public long Position { get; set; }

        public long FilePosition => Position;

        public long Self => Position;

        public long Data => Position;
    }
}
