using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Time range.
    /// </summary>
    internal interface ITimeRange
    {
        /// <summary>
        /// Start of the range.
        /// </summary>
        DateTime Start { get; }

        /// <summary>
        /// End of the range.
        /// </summary>
        DateTime End { get; }
    }
}
