using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Timestamp registry interface.
    /// </summary>
    internal interface ITimestampRegistry
    {
        /// <summary>
        /// Is alive?
        /// </summary>
        bool IsAlive();

        /// <summary>
        /// Get the offset by ID.
        /// </summary>
        bool TryGetOffset(Guid id, out long offset);

        /// <summary>
        /// Set the speed.
        /// </summary>
        void SetSpeed(double speed);

        /// <summary>
        /// Get the timestamp by ID.
        /// </summary>
        bool TryGetTimestamp(Guid id, out DateTime timestamp);
    }
}
