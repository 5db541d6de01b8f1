using System;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
    /// <summary>
    ///     Результат записи чанка.
    /// </summary>
    internal class WriteOutcome
    {
        /// <summary>
        ///     Идентификатор диска.
        /// </summary>
        public readonly Guid DriveId;

        /// <summary>
        ///     Статус.
        /// </summary>
        public readonly WriteStatus Status;

        /// <summary>
        /// DriveId is the archive id when writing failed before any file was reached.
        /// </summary>
        public WriteOutcome(WriteStatus writeStatus, Guid driveId)
        {
            Status = writeStatus;
            DriveId = driveId;
        }
    }
}
