namespace ArchiveStorage
{
    /// <summary>
    /// How a read from an archive stream ended.
    /// </summary>
    public enum MediaStreamStatuses
    {
        Normal,
        Nothing,
        EndOfStream,
        Finished,
        WriteTimeInFuture
    }
}
