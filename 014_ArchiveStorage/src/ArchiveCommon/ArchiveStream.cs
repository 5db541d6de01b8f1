using System;

namespace ArchiveCommon
{
    /// <summary>
    /// An open read of an archive stream; disposing it ends the read.
    /// </summary>
    public interface ArchiveStream : IDisposable
    {
    }
}
