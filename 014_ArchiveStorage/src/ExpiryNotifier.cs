/*
 * Keeps a set of WriteSynchronizer listeners, starting with the one passed in. On Apply it walks a
 * registry and calls the listeners for each entry whose FileWriter reports HasMore().
 */
using System;

namespace ArchiveStorage
{
    class ExpiryNotifier : IStateNotifier
    {
        event Action<WriteSynchronizer> StateChanged;
        public ExpiryNotifier(Action<WriteSynchronizer> onAddFile)
        {
            StateChanged = onAddFile;
        }

        public void AddStateListener(Action<WriteSynchronizer> listener)
        {
            StateChanged += listener;
        }

        public void RemoveStateListener(Action<WriteSynchronizer> listener)
        {
            StateChanged -= listener;
        }

        public void Apply(WriteSynchronizerRegistry registry)
        {
            using (var enumerator = registry.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var keyPair = enumerator.Current;
                    var value = keyPair.Value;
                    if (value != null)
                    {
                        // Listeners run while this entry's LockObject is held; null entries and
                        // entries without a FileWriter are skipped.
                        lock (value.LockObject)
                        {
                            if (value.FileWriter == null)
                                continue;
                            if (value.FileWriter.HasMore())
                                Notify(value);
                        }
                    }
                }
            }
        }

        void Notify(WriteSynchronizer a)
        {
            // Copying the delegate first means a listener removed concurrently cannot leave a null
            // between the check and the call.
            var stateChanged = StateChanged;
            stateChanged?.Invoke(a);
        }
    }
}
