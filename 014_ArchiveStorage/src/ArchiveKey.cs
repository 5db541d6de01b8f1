/*
 * Defines a value key made of a media key plus a small index. Equality needs both parts to match,
 * but the hash uses only the media part. So the keys for one media with different indices land in
 * the same hash bucket yet stay distinct entries. CreateKeys produces the index variants that
 * lookups probe for a media.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage {
    struct ArchiveKey : IEquatable<ArchiveKey> {
        public readonly int Index;
        public readonly ArchiveCommon.ArchiveKey Media;

        public ArchiveKey(ArchiveCommon.ArchiveKey media, int index = 0) : this(media.ArchiveType, media.MediaType,
            media.Id, index) {

        }

        public ArchiveKey(Gardalor.NewArchive.ArchiveTypes archiveType, Gardalor.NewArchive.MediaTypes mediaType, Guid id, int index = 0) {
            Media = new ArchiveCommon.ArchiveKey(archiveType, mediaType, id);
            Index = index;
        }

        /// <summary>
        /// This is a fixed size, the codec prefix plus 4 + 4 + 16 + 4 = 28 bytes, so it does not
        /// depend on any instance.
        /// </summary>
        public static int GetSerializedSize() {
            return ArchiveCommon.HeaderCodec.GetPrefixSize() + 4 + 4 + 16 + 4;
        }

        /// <summary>
        /// Gives the same result as Equals(object): false for anything that is not an ArchiveKey,
        /// otherwise both media and index must match.
        /// </summary>
        public bool Matches(object other) {
            if (!(other is ArchiveKey)) {
                return false;
            }

            var key = (ArchiveKey) other;
            return Media.Equals(key.Media) && Index.Equals(key.Index);
        }

        public bool Equals(ArchiveKey other) {
            return Media.Equals(other.Media) && Index.Equals(other.Index);
        }

        public override bool Equals(object other) {
            if (!(other is ArchiveKey)) {
                return false;
            }

            return Equals((ArchiveKey)other);
        }

        /// <summary>
        /// Keys that differ only in Index share a hash, which stays consistent with Equals because
        /// equal keys always share Media.
        /// </summary>
        public override int GetHashCode() {
            return Media.GetHashCode();
        }

        public static List<ArchiveKey> CreateKeys(ArchiveCommon.ArchiveKey media) {
            var keys = new List<ArchiveKey>();
            // Builds indices 0, 1 and 2 in that order, and StreamInfoStore probes them in this
            // order.
            for (var i = 0; i < 3; i++) {
                keys.Add(new ArchiveKey(media, i));
            }

            return keys;
        }
    }
}
