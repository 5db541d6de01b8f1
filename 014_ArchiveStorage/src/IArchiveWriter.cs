using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Archive writer.
    /// </summary>
    internal interface IArchiveWriter : IDisposable
    {
        /// <summary>
        /// Position.
        /// </summary>
        long Position();

        void SetPosition(long value);

        /// <summary>
        /// Capacity.
        /// </summary>
        long Capacity();

        /// <summary>
        /// Write the buffer.
        /// </summary>
        void WriteBuffer(byte[] buffer, int offset, int count);

        /// <summary>
        /// Set the length.
        /// </summary>
        void SetLength(long length);
    }
}
