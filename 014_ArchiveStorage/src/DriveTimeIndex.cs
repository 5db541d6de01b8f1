/*
 * Groups file addresses by the drive id in each file's initializer, giving each drive its own
 * DriveFileList, so the first file added on a drive can be looked up by drive id.
 */
namespace ArchiveStorage
{
    using System;
    using System.Collections.Generic;
    using Gardalor.NewArchive;
    internal class DriveTimeIndex
    {
        #region Fields

        private readonly Dictionary<Guid, DriveFileList> _storage
            = new Dictionary<Guid, DriveFileList>();
        #endregion

        #region Public methods

        public void AddToDrive(ArchivePointer chunk)
        {
            Guid driveId = chunk.Container.FileInitializer.DriveId;
            GetOrCreate(driveId).Add(chunk);
        }

        public void RemoveFromDrive(ArchivePointer chunk)
        {
            Guid driveId = chunk.Container.FileInitializer.DriveId;
            // GetOrCreate also runs on removal, so removing a file from an unknown drive leaves an
            // empty list for that drive.
            GetOrCreate(driveId).Remove(chunk);
        }

        public bool TryGetDriveOldest(Guid storageDriveId, out DateTime minFfs)
        {
            // An unknown drive id gets an empty list added, and the call returns false with
            // MaxValue.
            return GetOrCreate(storageDriveId).TryGetOldest(out minFfs);
        }

        private DriveFileList
            GetOrCreate(Guid storageDriveId)
        {
            DriveFileList list;
            if ( !_storage.TryGetValue(storageDriveId, out list) )
            {
                list = new DriveFileList();
                _storage.Add(storageDriveId, list);
            }

            return list;
        }
        #endregion
    }
}
