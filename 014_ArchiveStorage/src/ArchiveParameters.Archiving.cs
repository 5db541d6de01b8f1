/*
 * Holds one logical drive's configuration together with the size figures the archive reads from
 * it. ArchiveFileManager builds one per registered drive and takes MaxFileSize as the size of new
 * files. It uses LogicDriveConfig for folder paths and identity checks. The setters let other code
 * fill in capacity, current size, directory and file number after construction.
 */
using Gardalor.Archiving;

namespace ArchiveStorage
{
    public class ArchiveVolume
    {
        /// <summary>
        /// This is set once from the constructor's onlyCurentVersion argument and is reported by
        /// IsSealed.
        /// </summary>
        readonly bool _isSealed;
        readonly Gardalor.NewArchive.ArchiveTypes _archiveType;
        public long ReservedSize;
        long _currentSize = 0;
        long _totalCapacity = 0;
        long _fileNumber = 0;
        public ArchiveLogicDriveConfig LogicDriveConfig;
        string _directoryPath = string.Empty;
        /// <summary>
        /// This default limit of 0x10000000 applies until SetMaxFileSize changes it, and
        /// OpenOrCreateFile uses it as the size of newly created files.
        /// </summary>
        long _maxFileSize = 0x10000000;

        public ArchiveVolume(ArchiveLogicDriveConfig config, long diskSpaceSizeLimit, long freeSpaceSizeLimit, bool onlyCurentVersion, Gardalor.NewArchive.ArchiveTypes type)
        {
            LogicDriveConfig = config;
            _currentSize = diskSpaceSizeLimit;
            _fileNumber = freeSpaceSizeLimit;
            _isSealed = onlyCurentVersion;
            _archiveType = type;
        }

        /// <summary>
        /// Folder on the drive that takes frames replicated from a peer server.
        /// </summary>
        public string ReplicationFolder { get; private set; }

        public void SetReplicationFolder(string folder)
        {
            ReplicationFolder = folder;
        }

        /// <summary>
        /// Keeps space for replicated frames out of what the archive may fill.
        /// </summary>
        public void ReserveReplicationSpace(long bytes)
        {
            // Calls add rather than replace, so repeated reservations accumulate; nothing here
            // lowers the value.
            ReservedSize += bytes;
        }

        public long CurrentSize()
        {
            return _currentSize;
        }

        public void SetCurrentSize(long value)
        {
            _currentSize = value;
        }

        public long TotalCapacity()
        {
            return _totalCapacity;
        }

        public void SetTotalCapacity(long value)
        {
            _totalCapacity = value;
        }

        public string DirectoryPath()
        {
            return _directoryPath;
        }

        public void SetDirectoryPath(string value)
        {
            _directoryPath = value;
        }

        /// <summary>
        /// Without a directory path, the whole capacity counts as free. Otherwise the directory's
        /// size is subtracted: capacity 1000 with 300 used gives 700. There is no floor at zero,
        /// and capacity stays 0 until SetTotalCapacity is called.
        /// </summary>
        public long GetFreeCapacity()
        {
            if (string.IsNullOrEmpty(DirectoryPath()))
            {
                return TotalCapacity();
            }
            return TotalCapacity() - Gardalor.Util.DirectoryHelper.GetDirectorySize(DirectoryPath(), true);
        }

        public long MaxFileSize()
        {
            return _maxFileSize;
        }

        public void SetMaxFileSize(long value)
        {
            _maxFileSize = value;
        }

        public bool IsSealed()
        {
            return _isSealed;
        }

        public Gardalor.NewArchive.ArchiveTypes ArchiveType()
        {
            return _archiveType;
        }

        public long FileNumber()
        {
            return _fileNumber;
        }

        public void SetFileNumber(long value)
        {
            _fileNumber = value;
        }
    }
}
