namespace ArchiveStorage
{
    /// <summary>
    /// Completion callback.
    /// </summary>
    public delegate void CompletionCallback();
}
