/*
 * Creates and registers a new writable archive file record. It takes identifiers from the
 * context's existing file result when there is one and builds a header and location from the write
 * context. It then allocates a record with the writing-and-reading status, registers that record
 * with an empty directory, and returns a pointer read back from it.
 */
using System;

namespace ArchiveStorage
{
    internal static class ArchiveFileFactory
    {
        public static ArchivePointer CreateFileEntry(WriteContext writeContext, Gardalor.NewArchive.StorageDriveInfo driveInfo, GuidRotator folderRotator, IHandleTable handleTable)
        {
            // With no existing file result, both the file id and the header file id become fresh
            // Guids; otherwise the file id is taken from the existing header's FolderId.
            var hasFile = writeContext.GetContext().GetFileResult() != null;
            var fileId = hasFile ? writeContext.GetContext().GetFileResult().Container.FileHeader.FolderId : Guid.NewGuid();
            var headerFileId = hasFile ? writeContext.GetContext().GetFileResult().Container.FileInitializer.FileId : Guid.NewGuid();
            var sessionId = Guid.NewGuid();
            var timestamp = writeContext.GetContext().GetArchiveState().Timestamp;
            var header = new HeaderInfo(new TimedPosition(timestamp, 0L), new TimedPosition(timestamp, 0L), writeContext.GetFileLength(), headerFileId, sessionId, writeContext.GetContext().GetIndexOptions());
            var folderId = folderRotator.GetOrRenew(writeContext.GetContext().IsReadOnly());
            var location = new FileLocation(writeContext.GetContext().GetArchiveState().Link, driveInfo.DriveId, folderId, fileId);
            var directory = new ArchiveDirectory(new TimedPosition[0], new DateRange[0]);
            var handle = EntryRecord.Allocate(location, Gardalor.NewArchive.FileStatuses.WritingAndReading, header);
            handleTable.Register(handle, directory);
            return new ArchivePointer((IFileContainer) EntryRecord.Read(handle), handle);
        }
    }
}
