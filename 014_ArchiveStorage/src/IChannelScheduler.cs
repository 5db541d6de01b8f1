namespace ArchiveStorage
{
    /// <summary>
    /// Channel scheduler.
    /// </summary>
    internal interface IChannelScheduler
    {
        /// <summary>
        /// Weight.
        /// </summary>
        int GetWeight();

        /// <summary>
        /// Get the schedule of the channel.
        /// </summary>
        KeyedQueue GetSchedule(ArchiveCommon.ArchiveKey channel);

        /// <summary>
        /// Is the channel scheduled?
        /// </summary>
        bool IsScheduled(ArchiveCommon.ArchiveKey channel);
    }
}
