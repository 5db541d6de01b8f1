namespace ArchiveStorage
{
    /// <summary>
    /// Recovery state.
    /// </summary>
    internal interface IRecoveryState
    {
        /// <summary>
        /// Is the processing paused?
        /// </summary>
        bool IsPaused();

        /// <summary>
        /// Can the recovery be performed?
        /// </summary>
        bool CanRecover();
    }
}
