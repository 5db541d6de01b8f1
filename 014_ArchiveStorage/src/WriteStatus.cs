namespace ArchiveStorage
{
    /// <summary>
    /// How writing a chunk to an archive file ended.
    /// </summary>
    public enum WriteStatus
    {
        Success,
        LostChunk,
        NoChunkNumber,
        WriteUnknownException
    }
}
