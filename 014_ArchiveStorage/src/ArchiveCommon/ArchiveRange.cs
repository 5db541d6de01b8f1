using System;

namespace ArchiveCommon
{
    /// <summary>
    /// What one stream (and thinning layer) holds: its time range, its size in bytes and how much
    /// of its wanted depth it covers.
    /// </summary>
    public class ArchiveRange
    {
        public ArchiveKey Key { get; }

        /// <summary>
        /// The thinning layer of the stream.
        /// </summary>
        public int Media { get; }

        public DateTime Start { get; }

        public DateTime End { get; }

        public long Size { get; }

        public double TimeRatio { get; }

        public ArchiveRange(ArchiveKey key, int media, DateTime start, DateTime end, long size, double timeRatio)
        {
            Key = key;
            Media = media;
            Start = start;
            End = end;
            Size = size;
            TimeRatio = timeRatio;
        }

        /// <summary>
        /// Age of the stream's oldest data, in days.
        /// </summary>
        public double MaxTimeInChannel => (DateTime.UtcNow - Start).TotalDays;
    }
}
