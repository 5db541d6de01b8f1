using System;

namespace ArchiveStorage
{
    /// <summary>
    /// State notifier interface.
    /// </summary>
    internal interface IStateNotifier
    {
        /// <summary>
        /// State event.
        /// </summary>
        event Action<WriteSynchronizer> StateListener;

        /// <summary>
        /// Apply the registry.
        /// </summary>
        void Apply(WriteSynchronizerRegistry registry);
    }
}
