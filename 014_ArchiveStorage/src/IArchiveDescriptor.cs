using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Archive descriptor interface
    /// </summary>
    internal interface IArchiveDescriptor
    {
        /// <summary>
        /// Archive ID
        /// </summary>
        Guid ArchiveId();

        /// <summary>
        /// Is it enabled?
        /// </summary>
        bool IsEnabled();

        /// <summary>
        /// Priority
        /// </summary>
        int GetPriority();

        /// <summary>
        /// Checks if the level is supported
        /// </summary>
        bool SupportsLevel(int level);

        /// <summary>
        /// Checks if it is compatible with the given value
        /// </summary>
        bool IsCompatibleWith(int value);
    }
}
