namespace Gardalor.Archiving.ExternalSync
{
    /// <summary>
    /// Status of processing the file of the given format
    /// </summary>
    internal enum DownloadedState
    {
        /// <summary>
        /// We are waiting for a complete I-Frame
        /// </summary>
        WaitFirstSuitableIFrame = 0,

        /// <summary>
        /// Processed
        /// </summary>
        Processed = 1,

        /// <summary>
        /// Completed
        /// </summary>
        Completed = 2,

        /// <summary>
        /// Loop detected
        /// </summary>
        LoopErrorDetected = 3,
    }
}
