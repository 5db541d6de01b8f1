/*
 * Guard checks used while walking archive files. One reads a file's entry record for its status,
 * and the other looks for a storage drive that matches the file's drive; each logs the file it
 * rejects through ArchiveDebugLog.
 */
namespace ArchiveStorage
{
    using System.Collections.Generic;
    using System.Linq;
    using Gardalor.NewArchive;
    internal static class ArchiveChecks
    {
        #region Methods

        internal static bool IsFileBusy(ArchivePointer chunk)
        {
            // Any status other than Reading counts as busy.
            if ( EntryRecord.Read(chunk.Address).GetStatus() != FileStatuses.Reading )
            {
                ArchiveDebugLog.LogFileState(chunk, "file writing or waiting deletion");

                return true;
            }

            return false;
        }

        internal static bool HasStorageDrive(ArchivePointer chunk,
                                             List<IArchiveStorage> storageDrives)
        {
            // True when at least one drive's DriveId equals the file's DriveId; an empty list
            // gives false.
            var found = Enumerable.Any<IArchiveStorage>(storageDrives,
                                                        storageDrive => chunk.Container.FileInitializer.DriveId == storageDrive.Drive().DriveId);
            if ( !found )
            {
                ArchiveDebugLog.LogFileState(chunk, "no storage drive for file");
            }

            return ( found );
        }
        #endregion
    }
}
