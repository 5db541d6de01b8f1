using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    ///<summary> 
    /// Segment index interface
    /// </summary>
    internal interface ISegmentIndex
    {
        /// <summary>
        /// Set the last check time
        /// </summary>
        void SetLastCheck(DateTime time);

        /// <summary>
        /// Get the segments
        /// </summary>
        List<ITimeRange> GetIntervals();

        /// <summary>
        /// Add segment
        /// </summary>
        void AddSegment(ITimeRange segment);

        /// <summary>
        /// Get the checksum
        /// </summary>
        byte[] GetChecksum();

        /// <summary>
        /// Set the checksum
        /// </summary>
        void SetChecksum(byte[] checksum);
    }
}
