/*
 * Keeps a thread-safe map from ArchiveKey to StreamInfo. StoreRecord rejects null and overwrites
 * existing keys. A lookup by media probes indices 0, 1 and 2 and returns the first hit; a miss
 * yields StreamInfo.Empty and false. CreateSnapshot copies the current pairs into a
 * SerializedCache. ApplySnapshot stores each entry but removes nothing already present.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage {
    class StreamInfoStore : IRecordIndex {
        private readonly ConcurrentDictionary<ArchiveKey, StreamInfo> records =
            new ConcurrentDictionary<ArchiveKey, StreamInfo>();

        public void StoreRecord(ArchiveKey key, StreamInfo info) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            // Rejecting null keeps every stored value usable by TryGetInfo and ListItems without
            // null checks.
            records[key] = info;
        }

        public bool TryGetInfo(ArchiveCommon.ArchiveKey media, out StreamInfo info) {
            // If only index 2 is stored, the first two probes miss and the third returns true.
            foreach (var item in ArchiveKey.CreateKeys(media)) {
                if (records.TryGetValue(item, out info)) {
                    return true;
                }
            }

            info = StreamInfo.Empty;
            return false;
        }

        public bool TryGetInfo(ArchiveKey key, out StreamInfo info) {
            if (records.TryGetValue(key, out info)) {
                return true;
            }

            info = StreamInfo.Empty;
            return false;
        }

        /// <summary>
        /// Collects the MediaType of every index present, in index order, so the list holds between
        /// zero and three rules.
        /// </summary>
        public List<ThinningRule> ListItems(ArchiveCommon.ArchiveKey media) {
            var rules = new List<ThinningRule>();
            foreach (var item in ArchiveKey.CreateKeys(media)) {
                StreamInfo info;
                if (TryGetInfo(item, out info)) {
                    rules.Add(info.MediaType);
                }
            }

            return rules;
        }

        public SerializedCache CreateSnapshot() {
            // ConcurrentDictionary.ToArray copies the pairs at one moment, so later stores do not
            // change the snapshot.
            return new SerializedCache(records.ToArray());
        }

        public void ApplySnapshot(SerializedCache snapshot) {
            foreach (var item in snapshot.GetEntries()) {
                // Goes through StoreRecord, so a null value throws partway through and leaves the
                // earlier entries applied.
                StoreRecord(item.Key, item.Value);
            }
        }
    }
}
