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
        void AddStateListener(Action<WriteSynchronizer> listener);

        void RemoveStateListener(Action<WriteSynchronizer> listener);

        /// <summary>
        /// Apply the registry.
        /// </summary>
        void Apply(WriteSynchronizerRegistry registry);
    }
}
