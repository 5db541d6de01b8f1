/*
 * Registers logical archive drives and the archive files on them with a shared ArchiveManager2,
 * which keeps both kinds of entry. RegisterArchive prepares a drive's base folder and its files
 * subfolder, wraps the config in an ArchiveVolume and adds it to the manager. OpenOrCreateFile
 * looks up a volume by the file id, opens or creates a file under that same files subfolder and
 * adds it under ArchiveId. DeleteArchiveFile takes a file out of the manager and syncs it. A
 * volume must be registered before files on it can be opened, since OpenOrCreateFile fails when no
 * volume is found.
 */
using Gardalor.NewArchive;
using Gardalor.Archiving;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ArchiveStorage
{
    public class ArchiveFileManager
    {
        /// <summary>
        /// These folder names are static, so every instance shares them. RegisterArchive and
        /// OpenOrCreateFile both build &lt;ArchiveBaseDirectory&gt;/files from FilesFolder, so both
        /// must see the same value.
        /// </summary>
        public static string FilesFolder = "files";
        public static string DatabaseFolder = "db";
        public static string MediaFolder = "media";
        public static int TimeoutMilliseconds = 5000;
        private int _counter;
        /// <summary>
        /// OpenOrCreateFile adds each opened file to the manager under this key.
        /// </summary>
        public readonly Guid ArchiveId;
        /// <summary>
        /// When this is null, OpenOrCreateFile skips checking the drive's configuration file before
        /// it creates a file.
        /// </summary>
        SearchCoordinator _parent = null;
        Dictionary<Guid, int> _fileCounters = new Dictionary<Guid, int>();
        public ArchiveFileBase CurrentFile;
        public volatile int RetentionDays = 3650;
        /// <summary>
        /// This shared registry of volumes and files is read or changed by each of the open, delete
        /// and register operations here.
        /// </summary>
        ArchiveManager2 _manager = null;
        public volatile bool IsShuttingDown = false;

        public ArchiveFileManager(Guid id, SearchCoordinator parent, ArchiveManager2 operationsManager)
        {
            ArchiveId = id;
            _parent = parent;
            _manager = operationsManager;
        }

        /// <summary>
        /// Whether this returns null decides whether OpenOrCreateFile checks new files against the
        /// drive configuration.
        /// </summary>
        public SearchCoordinator DriveLocator()
        {
            return _parent;
        }

        /// <summary>
        /// Setting null turns off the configuration check for later file creations.
        /// </summary>
        public void SetDriveLocator(SearchCoordinator value)
        {
            _parent = value;
        }

        /// <summary>
        /// The file is registered only when every step succeeds, and the method returns false
        /// otherwise. If no volume is found for fileId, the call fails at once and nothing is
        /// logged.
        /// </summary>
        public bool OpenOrCreateFile(string fileName, Guid dbId, Guid fileId, bool createNew, bool createIncomplete, long? archiveFileSize, ArchiveFileHeader archiveFileHdr)
        {
            ArchiveVolume res;
            if (!_manager.TryGetLogicDrive(fileId, out res))
                return false;
            var succeeded = true;
            if (succeeded)
            {
                // New files take the volume's maximum file size. For existing files this is
                // replaced below by the given length or by the measured one.
                long asArchiveFileSize = res.MaxFileSize();
                if (!createNew)
                {
                    if (!archiveFileSize.HasValue)
                    {
                        try
                        {
                            // The file is opened read-only, but sharing ReadWrite lets its length
                            // be read while another handle has it open for writing. The path is
                            // <ArchiveBaseDirectory>/files/<fileName>.
                            using (System.IO.FileStream fileStream = new System.IO.FileStream(System.IO.Path.Combine(System.IO.Path.Combine(res.LogicDriveConfig.ArchiveBaseDirectory, FilesFolder), fileName), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                            {
                                asArchiveFileSize = fileStream.Length;
                            }
                        }
                        catch (Exception e)
                        {
                            // A missing or unreadable file ends the call here, before anything is
                            // created or registered.
                            ArchiveCommon.LogManager.LogException(e, "");
                            return false;
                        }
                    }
                    else asArchiveFileSize = archiveFileSize.Value;
                }
                var av = new FileArchive(dbId, fileName, System.IO.Path.Combine(res.LogicDriveConfig.ArchiveBaseDirectory, FilesFolder), asArchiveFileSize, createIncomplete);
                if (createNew)
                {
                    ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Trying to create a new archive file {System.IO.Path.Combine(av.GetDirectoryPath(), av.GetFileId().ToString("N"))}");
                    
                    // Creation is refused when the drive's ArchiveLogicDrive.xml is missing or
                    // unreadable. It is also refused when its ArchiveId or ArchiveLogicDriveId
                    // differs from the registered volume's config.
                    if (_parent != null)
                    {
                        string cfgFilePath = System.IO.Path.Combine(res.LogicDriveConfig.ArchiveBaseDirectory, "ArchiveLogicDrive.xml");
                        var currCfg = ArchiveLogicDriveConfig.Deserialize(cfgFilePath, cfgFilePath);

                        if (currCfg == null)
                        {
                            ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Could not create a new archive file {System.IO.Path.Combine(av.GetDirectoryPath(), av.GetFileId().ToString("N"))} - There is no or damaged the logical disk configuration file.");
                            succeeded = false;
                        }
                        else if (currCfg.ArchiveId != res.LogicDriveConfig.ArchiveId || currCfg.ArchiveLogicDriveId != res.LogicDriveConfig.ArchiveLogicDriveId)
                        {
                            ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Could not create a new archive file {System.IO.Path.Combine(av.GetDirectoryPath(), av.GetFileId().ToString("N"))} - Invalid logical disk configuration file.");
                            succeeded = false;
                        }
                    }
                    
                    // The header is built even when the check failed. With succeeded false,
                    // though, neither the prefix nor the read-only mark is written, and the file
                    // is not registered.
                    av.Header = new ArchiveFileHeader(dbId, res.LogicDriveConfig.ArchiveLogicDriveId);
                    // The file position starts at 1048576 rather than 0. DbId is then replaced by
                    // the drive's CurId, so the dbId argument reaches the header only through the
                    // constructor.
                    av.Header.FilePosition = 1048576L;
                    av.Header.DbId = res.LogicDriveConfig.CurId;

                    // The prefix is written first, then the read-only mark. Because of the
                    // else-if, SetReadOnly runs only after WritePrefix has succeeded.
                    if (succeeded && !av.WritePrefix())
                    {
                        ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Could not create a new archive file {System.IO.Path.Combine(av.GetDirectoryPath(), av.GetFileId().ToString("N"))} - Error when writing the prefix.");
                        succeeded = false;
                    }
                    else if (succeeded && !av.SetReadOnly(true))
                    {
                        ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Could not create a new archive file {System.IO.Path.Combine(av.GetDirectoryPath(), av.GetFileId().ToString("N"))} - Error writing an auxiliary file.");
                        succeeded = false;
                    }
                    ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Successfully created a new archive file {System.IO.Path.Combine(av.GetDirectoryPath(), av.GetFileId().ToString("N"))}");
                }
                else if (archiveFileHdr == null)
                {
                    // An existing file whose header verifies and that is not empty must be marked
                    // read-only, or the call fails. A file that fails VerifyHeader, or is empty,
                    // is still registered as it is.
                    if (av.VerifyHeader() && !av.IsEmpty() && !av.SetReadOnly(true))
                        succeeded = false;
                    // This runs whether or not verification succeeded.
                    av.CloseReaderIfIdle(true);
                }
                else
                {
                    // A header supplied by the caller is used as-is and marked verified, without
                    // reading the file.
                    av.Header = archiveFileHdr;
                    av.IsVerified = true;
                }
                if (succeeded)
                    _manager.AddDbFile(ArchiveId, av);
            }
            return succeeded;
        }

        /// <summary>
        /// The file is looked up in the manager and removed under archiveLogicDriveSessionId; only
        /// then is Sync called on the removed object. An unknown fileId logs two errors and returns
        /// false, while a found one returns true.
        /// </summary>
        public bool DeleteArchiveFile(Guid fileId, Guid archiveLogicDriveSessionId)
        {
            bool succes = true;
            bool result = false;
            ArchiveFileBase archiveFileSession = _manager.FindDbFile(fileId);
            
            if (archiveFileSession == null)
            {
                result = false;
            }
            else
            {
                _manager.RemoveDbFile(archiveLogicDriveSessionId, fileId);
                archiveFileSession.Sync();
                result = true;
            }
            if (!result)
            {
                ArchiveCommon.LogManager.LogError("Failed to delete the archive file: " + fileId.ToString());
                succes = false;
            }
            if (!result)
            {
                ArchiveCommon.LogManager.LogError("Failed to delete tables associated with the database file: " + fileId.ToString());
                succes = false;
            }
            return succes;
        }

        /// <summary>
        /// This returns false only when a folder cannot be created. A failed deletion under
        /// checkFolders is logged and the call carries on. With an empty ArchiveBaseDirectory no
        /// folder is touched, and the volume is still added.
        /// </summary>
        public bool RegisterArchive(ArchiveLogicDriveConfig config, long diskSpaceSizeLimit, long freeSpaceSizeLimit, bool checkFolders = false, bool onlyCurentVersion = true, bool storArchiveType = false)
        {
            try
            {
                if (!string.IsNullOrEmpty(config.ArchiveBaseDirectory) && !System.IO.Directory.Exists(config.ArchiveBaseDirectory))
                    if (System.IO.Directory.CreateDirectory(config.ArchiveBaseDirectory) == null)
                        throw new Exception();
            }
            catch (Exception e)
            {
                ArchiveCommon.LogManager.LogException(e, "Error when creating a directory for storing archive files.");
                return false;
            }
            // With checkFolders set, the files subfolder and its contents are removed so the drive
            // starts empty. The next step then recreates the folder.
            if (checkFolders) // delete 
            {
                try
                {
                    if (!string.IsNullOrEmpty(config.ArchiveBaseDirectory) && System.IO.Directory.Exists(System.IO.Path.Combine(config.ArchiveBaseDirectory, FilesFolder)))
                        Gardalor.Util.DirectoryHelper.TryDeleteDirectoryWithFiles(System.IO.Path.Combine(config.ArchiveBaseDirectory, FilesFolder));
                }
                catch (Exception e)
                {
                    ArchiveCommon.LogManager.LogException(e, "Error deleting a directory for storing archive files (deletion before recording to this directory).");
                }
            }
            try
            {
                // This runs after the optional deletion. On success with a non-empty base
                // directory, the files subfolder therefore exists for OpenOrCreateFile.
                if (!string.IsNullOrEmpty(config.ArchiveBaseDirectory) && !System.IO.Directory.Exists(System.IO.Path.Combine(config.ArchiveBaseDirectory, FilesFolder)))
                    if (System.IO.Directory.CreateDirectory(System.IO.Path.Combine(config.ArchiveBaseDirectory, FilesFolder)) == null)
                        throw new Exception();
            }
            catch (Exception e)
            {
                ArchiveCommon.LogManager.LogException(e, "Error when creating a directory for storing archive files.");
                return false;
            }
            // A volume of a duplicate drive (storArchiveType) keeps the StructuredTextData
            // databases, any other volume the Video ones.
            var scData = new ArchiveVolume(config, diskSpaceSizeLimit, freeSpaceSizeLimit, onlyCurentVersion, storArchiveType ? Gardalor.NewArchive.ArchiveTypes.StructuredTextData : Gardalor.NewArchive.ArchiveTypes.Video);
            // The volume is added last, so a drive whose folders could not be created is never
            // registered.
            _manager.AddLogicDrive(scData);

            return true;
        }
    }
}
