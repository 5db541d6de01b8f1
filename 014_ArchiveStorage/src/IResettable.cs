namespace ArchiveStorage
{
    /// <summary>
    /// Resettable object with a context
    /// </summary>
    internal interface IResettable
    {
        /// <summary>
        /// Context
        /// </summary>
        object Context();

        /// <summary>
        /// Reset
        /// </summary>
        void Reset();
    }
}
