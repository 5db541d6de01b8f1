namespace ArchiveStorage
{
    /// <summary>
    /// Synchronization controller interface 
    /// </summary>
    internal interface ISyncController
    {
        /// <summary>
        /// Start the synchronization.
        /// </summary>
        void Start(string newConfigFilePath);

        /// <summary>
        /// Stop the synchronization.
        /// </summary>
        void Stop(string lastConfigFilePath);
    }
}
