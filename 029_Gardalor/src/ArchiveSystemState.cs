namespace Gardalor
{
    /// <summary>
    /// The state the archive saves when it starts and stops, read back at the next start.
    /// </summary>
    public enum ArchiveSystemState
    {
        None = 0,
        Working = 1,
        Inactive = 2,
        Normal = Working
    }
}
