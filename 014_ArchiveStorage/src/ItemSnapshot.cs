/*
 * Converts internal snapshots into ArchiveItemRecord objects. Each record shares the chunk's
 * reader and wraps the header's Data in a HeaderRecord. ToSnapshots maps an array element by
 * element.
 */
namespace ArchiveStorage {
    class ItemSnapshot {
        public ChunkSource Chunk;
        public ArchiveHeader Header;

        public static ArchiveCommon.ArchiveItemRecord ToSnapshot(ItemSnapshot snapshot) {
            if (snapshot == null) {
                return null;
            }

            return new ArchiveCommon.ArchiveItemRecord() {
                Reader = snapshot.Chunk.Reader,
                Header = new ArchiveCommon.HeaderRecord(snapshot.Header.Data),
            };
        }

        public static ArchiveCommon.ArchiveItemRecord[] ToSnapshots(ItemSnapshot[] snapshots) {
            // The output has the same length and order as the input, and null elements become null
            // records.
            var records = new ArchiveCommon.ArchiveItemRecord[snapshots.Length];

            for (var i = 0; i < records.Length; i++) {
                records[i] = ToSnapshot(snapshots[i]);
            }

            return records;
        }
    }
}
