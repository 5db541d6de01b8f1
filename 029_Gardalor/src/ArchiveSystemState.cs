namespace Gardalor
{
    /// <summary>
    /// The state the archive saves when it starts and stops, read back at the next start: Working
    /// while it runs, None once it stopped cleanly (Normal, what the server expects at a start).
    /// </summary>
    public enum ArchiveSystemState
    {
        None = 0,
        Working = 1,
        Inactive = 2,
        Normal = None
    }
}
