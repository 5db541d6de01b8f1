namespace ArchiveStorage
{
    /// <summary>
    /// Time range pool.
    /// </summary>
    internal interface ITimeRangePool
    {
        /// <summary>
        /// Take a time range.
        /// </summary>
        bool TryTakeTimeRange(out ITimeRange range);

        /// <summary>
        /// Return a time range.
        /// </summary>
        void ReturnTimeRange(ITimeRange range);
    }
}
