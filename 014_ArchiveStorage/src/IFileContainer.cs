namespace ArchiveStorage
{
    /// <summary>
    /// File structure interface.
    /// </summary>
    internal interface IFileContainer
    {
        /// <summary>
        /// File initializer.
        /// </summary>
        FileLocation FileInitializer { get; }

        /// <summary>
        /// File header.
        /// </summary>
        HeaderInfo FileHeader { get; }
    }
}
