/*
 * Holds a chunk reader plus the channel index that ChunkWriter2 stamps into headers.
 */
namespace ArchiveStorage {
    class ChunkSource {
        public ArchiveCommon.ChunkReader Reader;
        public int ChannelIndex;

        /// <summary>
        /// Leaves Reader null and ChannelIndex at 0 until they are assigned.
        /// </summary>
        public ChunkSource() {
        }

        public ChunkSource(ArchiveCommon.ChunkReader reader) {
            Reader = reader;
        }
    }
}
