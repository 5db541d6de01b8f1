namespace ArchiveStorage
{
    /// <summary>
    /// Event listener interface.
    /// </summary>
    internal interface IEventListener
    {
        /// <summary>
        /// Handle the event for the directory.
        /// </summary>
        void HandleEvent(ArchivePointer pointer, ArchiveDirectory directory);
    }
}
