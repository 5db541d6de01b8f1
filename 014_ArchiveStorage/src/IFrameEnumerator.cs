using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Frame enumerator interface.
    /// </summary>
    internal interface IFrameEnumerator : IDisposable
    {
        /// <summary>
        /// Current frame.
        /// </summary>
        ArchivePointer Current();

        /// <summary>
        /// Is the end of stream reached?
        /// </summary>
        bool IsEndOfStream();

        /// <summary>
        /// Open an entry.
        /// </summary>
        WriteOutcome2 OpenEntry(ChunkSource source);

        /// <summary>
        /// Are there more frames?
        /// </summary>
        bool HasMore();

        /// <summary>
        /// Get the position.
        /// </summary>
        void GetPosition(out long position);
    }
}
