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
        /// <summary>
        /// Nothing more to read because the next record is not written yet: the same end as Nothing
        /// (the reader reports Nothing, the layered reader stops on WriteTimeInFuture).
        /// </summary>
        WriteTimeInFuture = Nothing
    }
}
