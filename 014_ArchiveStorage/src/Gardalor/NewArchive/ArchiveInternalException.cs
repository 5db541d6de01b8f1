using System;

namespace Gardalor.NewArchive
{
    /// <summary>
    /// The archive found its own files or state inconsistent.
    /// </summary>
    [Serializable]
    public class ArchiveInternalException : Exception
    {
        public ArchiveInternalException(string message)
            : base(message)
        {
        }

        public ArchiveInternalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
