/*
 * Wraps an array of key/info pairs, for example a StreamInfoStore snapshot. GetEntries returns the
 * held array itself. The size is the prefix plus 4 plus, per entry, the key size and that info's
 * size, so an empty cache reports the prefix plus 4.
 */
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage {
    class SerializedCache {
        private readonly KeyValuePair<ArchiveKey, StreamInfo>[] entries;

        public SerializedCache() : this(new KeyValuePair<ArchiveKey, StreamInfo>[0]) {

        }

        public SerializedCache(
            KeyValuePair<ArchiveKey, StreamInfo>[] entries) {
            this.entries = entries;
        }

        public KeyValuePair<ArchiveKey, StreamInfo>[] GetEntries() {
            return entries;
        }

        public int GetSerializedSize() {
            return ArchiveCommon.HeaderCodec.GetPrefixSize() + 4 +
                   entries.Sum(item => ArchiveKey.GetSerializedSize() +
                                       item.Value.GetSerializedSize());
        }
    }
}
