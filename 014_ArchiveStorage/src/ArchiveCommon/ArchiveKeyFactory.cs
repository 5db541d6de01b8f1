namespace ArchiveCommon
{
    public static class ArchiveKeyFactory
    {
        /// <summary>
        /// Wraps serialized bytes (a link record) as the bytes of a chunk.
        /// </summary>
        public static ArchiveKeys.ChunkBytes FromBytes(byte[] bytes) => new ArchiveKeys.ChunkBytes(bytes);
    }
}
