/*
 * Keeps an in-memory index of archive database files and the logical drives (volumes) that hold
 * them, and decides when and where a new database entry starts. Volumes arrive through
 * AddLogicDrive and files through RegisterDrive and then AddDbFile. Parts are rebuilt from the
 * volume configs on every call, and filesByPart ties each file to a part through its header DbId.
 * CreateArchive returns the latest enabled list entry, and appends a new one through CreateNextDb
 * when ShouldSwitchFromNetworkDrive or ShouldCreateNextDb asks for it. TryGetSize, SetRate,
 * SetCutoff and Reset drop files from the index and delete database files that no config names.
 */
#region Используемые директивы

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.NewArchive;
using Gardalor.Util;

#endregion

namespace ArchiveStorage
{
    /// <summary>
    /// Implements ILogicDriveService. The private helpers never take the lock themselves and expect
    /// to run inside a caller's lock on syncRoot. ShouldSwitchFromNetworkDrive is the one public
    /// member that does not lock, and its only caller here, CreateArchive, already holds the lock.
    /// </summary>
    public class ArchiveManager2 : ILogicDriveService
    {
        // === Internal Interface ===============

        #region Declaration

        private const long MaxDbFileLength = 2147483648L;

        /// <summary>
        /// Multiplied by min(drive TotalSize, FileNumber()) in ShouldCreateNextDb. The 2 GiB cap is
        /// tested first, so this limit only decides anything while 0.2 times that minimum is below
        /// 2 GiB, that is, while the minimum is under 10 GiB.
        /// </summary>
        private const double DbFileShareOfDrive = 0.2;

        /// <summary>
        /// 536870912 bytes is 512 MiB. A drive needs strictly more free space than this to receive
        /// a new database in TryCreateDbOn, or to count as a switch target in
        /// ShouldSwitchFromNetworkDrive.
        /// </summary>
        private const long MinFreeSpaceForDb = 536870912L;

        /// <summary>
        /// Debug log that records why and when database entries are created.
        /// </summary>
        private static readonly ArchiveKeys.ActivityLogger DeepLogger = ArchiveCommon.LogManager.GetLogger("DbDeepLogger");

        /// <summary>
        /// Source of GetDriveInfo, which gives the drive type plus the free and total space checked
        /// before databases are placed.
        /// </summary>
        private readonly ArchiveCommon.ArchiveSettings settings;

        /// <summary>
        /// Passed by ref to IsIntervalElapsed, so the size checks for video volumes run at most
        /// once per 600000 ms window.
        /// </summary>
        private int sizeCheckTimestamp = 0;

        /// <summary>
        /// Separate window for non-video volumes, so a check for one archive type does not use up
        /// the other type's window.
        /// </summary>
        private int otherSizeCheckTimestamp = 0;

        /// <summary>
        /// The single lock for every collection in this class. The lock statement is reentrant for
        /// the owning thread, so public members that call each other under it (CreateArchive into
        /// ListDriveParts, UpdateArchiveTimes into CreateArchive) do not deadlock.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Registered drive ids in registration order, without duplicates. GetDriveIds hands out a
        /// copy.
        /// </summary>
        private readonly List<Guid> driveIds = new List<Guid>();

        /// <summary>
        /// Maps drive id to file id to file, for direct lookup in ContainsDbFile, RemoveDbFile and
        /// FindDbFile. It must hold the same files as fileListsByDrive for that drive.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<Guid, ArchiveFileBase>> filesByDrive = new Dictionary<Guid, Dictionary<Guid, ArchiveFileBase>>();

        /// <summary>
        /// Volumes keyed by their config's ArchiveLogicDriveId. Every part list is built from
        /// these, so a part's LogicDriveId is always a key here while the lock is held.
        /// </summary>
        private readonly Dictionary<Guid, ArchiveVolume> logicDrives = new Dictionary<Guid, ArchiveVolume>();

        /// <summary>
        /// File lists keyed by header DbId, which is compared with part ids. CleanupEmptyParts
        /// treats a key with an empty list, not a missing key, as a part whose files have all been
        /// removed.
        /// </summary>
        private readonly Dictionary<Guid, List<ArchiveFileBase>> filesByPart = new Dictionary<Guid, List<ArchiveFileBase>>();

        /// <summary>
        /// The same files as filesByDrive, in a list whose order SortDbFiles sets by MinDateTime.
        /// The backward scans in FindDbFileForFrame and the forward scan in GetFirstFrameTime
        /// depend on that order.
        /// </summary>
        private readonly Dictionary<Guid, List<ArchiveFileBase>> fileListsByDrive = new Dictionary<Guid, List<ArchiveFileBase>>();

        /// <summary>
        /// Channel display names. The first name registered for a channel is kept.
        /// </summary>
        private readonly Dictionary<Guid, string> channelNames = new Dictionary<Guid, string>();

        /// <summary>
        /// Content types per channel, in first-registration order and without duplicates.
        /// </summary>
        private readonly Dictionary<Guid, List<ArchiveChannelType>> channelTypes = new Dictionary<Guid, List<ArchiveChannelType>>();

        /// <summary>
        /// Per channel, the file holding its newest video frame. RecordFrame writes this together
        /// with lastVideoTimes, so both always have the same keys.
        /// </summary>
        private readonly Dictionary<Guid, Guid> lastVideoFileIds = new Dictionary<Guid, Guid>();

        private readonly Dictionary<Guid, DateTime> lastVideoTimes = new Dictionary<Guid, DateTime>();

        /// <summary>
        /// Per channel, the file holding its newest sound frame, always keyed in step with
        /// lastSoundTimes.
        /// </summary>
        private readonly Dictionary<Guid, Guid> lastSoundFileIds = new Dictionary<Guid, Guid>();

        private readonly Dictionary<Guid, DateTime> lastSoundTimes = new Dictionary<Guid, DateTime>();

        /// <summary>
        /// The highest frame time ever passed to RecordFrame, across all channels and frame types.
        /// </summary>
        private DateTime lastFrameTime = ArchiveCommon.TimeHelper.MinValue;

        #endregion Declaration

        #region Constructor (Class "ArchiveManager2")

        /// <summary>
        /// Stores the settings object. No volumes or drives exist until AddLogicDrive and
        /// RegisterDrive are called.
        /// </summary>
        public ArchiveManager2(ArchiveCommon.ArchiveSettings settings)
        {
            this.settings = settings;
        }

        #endregion Constructor

        #region Methods (ILogicDriveService)

        /// <summary>
        /// Returns true as soon as any part that is not a new-archive list entry has at least one
        /// indexed file. Parts whose filesByPart list is missing, null or empty do not count.
        /// </summary>
        public bool IsRunning()
        {
            lock (this.syncRoot)
            {
                foreach (var part in this.ListDriveParts().Where(part => (!part.IsNewArchive)))
                {
                    if (this.filesByPart.TryGetValue(part.Id, out List<ArchiveFileBase> files)
                        && (files != null) 
                        && (files.Count > 0))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Frees space on one logical drive. It looks for the first non-new part with files and
        /// collects up to 3 percent of them (at least one) that are no longer writable. freedSize
        /// is the sum of their sizes, and the method returns true when that sum is positive.
        /// </summary>
        public bool TryGetSize(Guid logicDriveId, out long freedSize)
        {
            lock (this.syncRoot)
            {
                // Files are collected first and removed after the loop, because RemoveDbFile edits
                // the same per-part lists being enumerated here.
                var filesForDelete = new List<ArchiveFileBase>();
                freedSize = 0L;
                foreach (var part in this.ListDriveParts().Where(part => (!part.IsNewArchive)))
                {
                    if ((logicDriveId == part.LogicDriveId) 
                        && 
                        this.filesByPart.TryGetValue(part.Id, out List<ArchiveFileBase> files)
                        &&
                        (files != null)
                        && 
                        (files.Count > 0))
                    {
                        // The truncating cast rounds down. 250 files give 7.5, so 7 removals; 20
                        // files give 0.6, so 0, which the next check raises to 1.
                        var countForDelete = (int)(files.Count * 0.03);
                        if (countForDelete < 1)
                        {
                            countForDelete = 1;
                        }

                        var currentDeleteCount = 0;
                        foreach (var file in files)
                        {
                            try
                            {
                                // Sync runs before CanWrite so the writable state is current. If
                                // Sync or GetSize throws, the error is logged and that file is
                                // neither counted nor collected.
                                file.Sync();
                                var allSize = file.GetSize();
                                if (!file.CanWrite())
                                {
                                    currentDeleteCount++;
                                    filesForDelete.Add(file);
                                    freedSize += allSize;
                                }
                            }
                            catch (Exception exception)
                            {
                                ArchiveCommon.LogManager.LogError(exception, "fdkkgldggdf");
                            }

                            // The counter only grows for files that cannot be written, so writable
                            // files are passed over and the scan continues until enough are
                            // collected or the list ends.
                            if (currentDeleteCount >= countForDelete)
                            {
                                break;
                            }
                        }

                        // Stops after the first part that freed anything. A part whose files were
                        // all writable frees 0 bytes, and the search moves on to the next part of
                        // the drive.
                        if (freedSize > 0)
                        {
                            break;
                        }
                    }
                }

                foreach (ArchiveFileBase file in filesForDelete)
                {
                    try
                    {
                        // Files are removed under ArchiveManager.LocalArchiveId as the drive key.
                        // RemoveDbFile only updates the in-memory indexes and the volume size;
                        // database files of parts left empty are deleted afterwards by
                        // CleanupEmptyParts.
                        this.RemoveDbFile(ArchiveManager.LocalArchiveId, file.GetFileId());
                    }
                    catch (Exception exception)
                    {
                        ArchiveCommon.LogManager.LogError(exception, "kflfdglgdffd");
                    }
                }

                // Runs after the removals so parts whose lists just became empty lose their
                // current or previous slot and their database files.
                this.CleanupEmptyParts();
                return freedSize > 0;
            }
        }

        /// <summary>
        /// Retention pass over every non-new part: files whose header MaxDateTime is more than
        /// retentionDays before now, and that cannot be written after Sync, are dropped from the
        /// index. Emptied parts are then cleaned up.
        /// </summary>
        public void SetRate(double retentionDays)
        {
            lock (this.syncRoot)
            {
                var filesForDelete = new List<ArchiveFileBase>();
                foreach (var part in this.ListDriveParts().Where(part => (!part.IsNewArchive)))
                {
                    if (this.filesByPart.TryGetValue(part.Id, out List<ArchiveFileBase> files) && (files != null))
                    {
                        foreach (var file in files)
                        {
                            try
                            {
                                // A file with no MaxDateTime has no age, so it is never expired
                                // here.
                                if (!file.Header.MaxDateTime.HasValue)
                                {
                                    continue;
                                }

                                // With retentionDays 30, a file whose last data is 31.5 days old
                                // qualifies, and one whose last data is 29 days old does not. Only
                                // a qualifying file is synced and tested for writability.
                                if ((DateTime.UtcNow - file.Header.MaxDateTime.Value).TotalDays > retentionDays)
                                {
                                    file.Sync();
                                    if (!file.CanWrite())
                                    {
                                        filesForDelete.Add(file);
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                ArchiveCommon.LogManager.LogError(exception, "dkflgjsdkljfeiwru");
                            }
                        }
                    }
                }

                foreach (ArchiveFileBase file in filesForDelete)
                {
                    try
                    {
                        this.RemoveDbFile(ArchiveManager.LocalArchiveId, file.GetFileId());
                    }
                    catch (Exception exception)
                    {
                        ArchiveCommon.LogManager.LogError(exception, "kflfdglgdffd");
                    }
                }

                // Same follow-up as in TryGetSize: parts left with empty lists have their config
                // slot and files removed.
                this.CleanupEmptyParts();
            }
        }

        /// <summary>
        /// Для частей, у которых не осталось файлов (или для всех при force),
        /// убираем их из конфига логического диска и удаляем их файлы БД
        /// </summary>
        private void CleanupEmptyParts(bool force = false)
        {
            // Only parts that are not new-archive list entries are considered. With force, every
            // such part is processed whether or not filesByPart knows it.
            foreach (var part in this.ListDriveParts().Where(part => (!part.IsNewArchive)))
            {
                List<ArchiveFileBase> files = null;
                // Without force, the part needs an existing key whose list is empty, so a part
                // that never had indexed files is left alone and only a part emptied by removals
                // is cleaned.
                if (force || this.filesByPart.TryGetValue(part.Id, out files))
                {
                    if (force || ((files != null) && (files.Count == 0)))
                    {
                        try
                        {
                            // A part whose volume is no longer registered is skipped, because its
                            // config is unreachable.
                            if (this.logicDrives.TryGetValue(part.LogicDriveId, out ArchiveVolume logicDriveConfig))
                            {
                                var changeRes = false;
                                ArchiveLogicDriveConfig config = logicDriveConfig.LogicDriveConfig;
                                // Current and previous slots are checked separately, so a part
                                // named in both gets both cleared before one Serialize.
                                if (config.CurId == part.Id)
                                {
                                    config.CurClear();
                                    changeRes = true;
                                }

                                if (config.PrevId == part.Id)
                                {
                                    config.PrevClear();
                                    changeRes = true;
                                }

                                // Disk files are deleted only when the config actually changed,
                                // which means only for parts that occupied the current or previous
                                // slot.
                                if (changeRes)
                                {
                                    // The config is saved before deleting, so it stops naming the
                                    // part even if a delete fails. DeleteOrphanDbFiles can remove
                                    // leftover files later, once they are more than a day old and
                                    // no list entry names the id.
                                    config.Serialize();
                                    // Удаляем файл
                                    foreach (var dbFilePath in Directory.GetFiles(
                                        Path.Combine(
                                        config.ArchiveBaseDirectory,
                                        ArchiveFileManager.DatabaseFolder), "*" + part.Id.ToString("N") + "*"))
                                    {
                                        try
                                        {
                                            // The search pattern matches every file in the
                                            // database folder whose name contains the N-format
                                            // part id anywhere, whatever its extension. Each
                                            // failed delete is logged and does not stop the
                                            // others.
                                            File.Delete(dbFilePath);
                                        }
                                        catch (Exception exception)
                                        {
                                            ArchiveCommon.LogManager.LogError(exception, "dfikfdgkgfdkdgf");
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            ArchiveCommon.LogManager.LogError(exception, "jfdjfdjggdgfgdf");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wipes the files folder of every volume and then force-cleans all non-new parts, clearing
        /// every current and previous slot that names one of them and deleting their database
        /// files.
        /// </summary>
        public void Reset()
        {
            lock (this.syncRoot)
            {
                foreach (KeyValuePair<Guid, ArchiveVolume> configPair in this.logicDrives)
                {
                    try
                    {
                        string directory = Path.Combine(
                            configPair.Value.LogicDriveConfig.ArchiveBaseDirectory,
                            ArchiveFileManager.FilesFolder);

                        if (Directory.Exists(directory))
                        {
                            // Only the files folder is removed here. Database files go through
                            // CleanupEmptyParts(true) below.
                            DirectoryHelper.TryDeleteDirectoryWithFiles(directory);
                        }
                    }
                    catch (Exception exception)
                    {
                        ArchiveCommon.LogManager.LogError(exception, "jfdjfdjggdgfgdf");
                    }
                }

                // force makes the cleanup ignore filesByPart, which still holds entries for the
                // files just deleted from disk.
                this.CleanupEmptyParts(true);
            }
        }

        /// <summary>
        /// Returns the id of the database entry that should receive data at eventTime, creating a
        /// new list entry on some volume of archiveType when none is enabled or a switch is due.
        /// Returns Guid.Empty when nothing can be returned.
        /// </summary>
        public Guid CreateArchive(DateTime eventTime, bool isInit, ArchiveTypes archiveType)
        {
            lock (this.syncRoot)
            {
                // Enabled parts require a sealed volume, so without any sealed volume there is
                // nothing to return or create into.
                if (!this.logicDrives.Values.Any(x => x.IsSealed()))
                {
                    return Guid.Empty;
                }

                // Times at or before TimeHelper.MinValue are rejected, which keeps placeholder
                // times out of new entries' start and finish times.
                if (eventTime <= ArchiveCommon.TimeHelper.MinValue)
                {
                    return Guid.Empty;
                }

                // Enabled means a list entry on a sealed volume. List entries are ordered
                // uninitialized first and then by start time, so Last() is the latest-starting
                // initialized entry whenever one exists.
                var enableDrivesData = this.ListDriveParts(archiveType).Where(this.IsEnabledNewPart).ToList();
                if (!enableDrivesData.Any())
                {
                    if (archiveType == ArchiveTypes.Video)
                    {
                        DeepLogger.Debug("CreateNextDb reason = newArchiveDbIdList is empty");
                    }

                    // First database for this archive type. The list is re-read because
                    // CreateNextDb only appends to a volume's config.
                    this.CreateNextDb(eventTime, isInit, archiveType);
                    enableDrivesData = this.ListDriveParts(archiveType).Where(this.IsEnabledNewPart).ToList();
                }

                if (enableDrivesData.Any())
                {
                    // The newest enabled entry is the one tested for a switch or a roll-over.
                    ArchiveLogicDrivePart lastDbPart = enableDrivesData.Last();

                    // Determine the need to switch the database on the LOCAL disk
                    if (this.ShouldSwitchFromNetworkDrive(lastDbPart.LogicDriveId, isInit) ||
                        this.ShouldCreateNextDb(enableDrivesData, eventTime, lastDbPart, isInit))
                    {
                        DeepLogger.Debug($"CreateNextDb reason = need nextDb, last db id = {lastDbPart.Id}");

                        // Re-read after appending, so the returned id reflects where the new entry
                        // lands in the ordering.
                        this.CreateNextDb(eventTime, isInit, archiveType);
                        enableDrivesData = this.ListDriveParts(archiveType).Where(this.IsEnabledNewPart).ToList();
                        lastDbPart = enableDrivesData.Last();
                        DeepLogger.Debug($"New Last Db Id = {lastDbPart.Id}");
                    }

                    // Without a roll-over the existing newest entry is reused.
                    return lastDbPart.Id;
                }

                return Guid.Empty;
            }
        }
        
        /// <summary>
        /// Determines the need to switch the database on the LOCAL disk
        /// </summary>
        public bool ShouldSwitchFromNetworkDrive(Guid logicDriveId, bool isInit)
        {
            // During initialisation no switch is ever proposed.
            if (isInit)
            {
                return false;
            } 

            try
            {
                // The indexer throws for an unknown drive id. That exception is caught below and
                // the answer becomes false.
                var dataLocDriveConfig = this.logicDrives[logicDriveId];
                var driveInfo = this.settings.GetDriveInfo(dataLocDriveConfig.LogicDriveConfig.ArchiveBaseDirectory);
                // Only a part on a network drive can trigger a switch. Local and other drive types
                // return false at once.
                if (driveInfo.DriveType != DriveType.Network)
                {
                    return false;
                }

                // Candidates are sealed volumes of the same archive type. The network volume
                // itself can be in this list but fails the Fixed test below.
                var toSwitch = this.logicDrives.Values
                    .Where(logicDriveConfig => logicDriveConfig.IsSealed()
                        && (logicDriveConfig.ArchiveType() == dataLocDriveConfig.ArchiveType()))
                    .ToList();

                foreach (var switchToDisk in toSwitch)
                {
                    driveInfo = this.settings.GetDriveInfo(switchToDisk.LogicDriveConfig.ArchiveBaseDirectory);
                    // A candidate must be a fixed drive with more than 512 MiB free. For example,
                    // a fixed drive with 400 MiB free is skipped, and one with 1 GiB free makes
                    // the method return true.
                    if ((driveInfo.DriveType != DriveType.Fixed) || (driveInfo.AvailableFreeSpace <= MinFreeSpaceForDb))
                    {
                        continue;
                    }

                    return true;
                }
            }
            catch (Exception exception)
            {
                // Any failure, such as an unknown drive id or an unreadable drive, counts as no
                // switch.
                DeepLogger.Error(
                    exception,
                    "Could not determine the need to switch the database on the local disk");
            }

            return false;
        }

        /// <summary>
        /// Drops database list entries whose FinishTime is before cutoff and deletes unreferenced
        /// database files on every volume. Cutoffs at or before TimeHelper.MinValue do nothing.
        /// </summary>
        public void SetCutoff(DateTime cutoff)
        {
            lock (this.syncRoot)
            {
                if (cutoff <= ArchiveCommon.TimeHelper.MinValue)
                {
                    return;
                }

                // First pass: removes files, more than a day old, that no current, previous or
                // list id names, before the list is pruned.
                foreach (ArchiveVolume driveConfig in this.logicDrives.Values)
                {
                    ArchiveManager2.DeleteOrphanDbFiles(driveConfig.LogicDriveConfig);
                }

                var configsForDelete = new List<ArchiveLogicDriveConfig>();
                // Every part is visited so its volume config is collected for the second orphan
                // pass, but only new-archive list entries can be pruned.
                foreach (ArchiveLogicDrivePart part in this.ListDriveParts())
                {
                    if (this.logicDrives.TryGetValue(part.LogicDriveId, out ArchiveVolume logicDriveConfig))
                    {
                        var itemForDelete = logicDriveConfig.LogicDriveConfig;

                        // Configs are deduplicated by ArchiveBaseDirectory, keeping the first
                        // config seen for each directory, so each directory gets one orphan pass
                        // below.
                        if (!configsForDelete.Any(config => config.ArchiveBaseDirectory.Equals(itemForDelete.ArchiveBaseDirectory)))
                        {
                            configsForDelete.Add(itemForDelete);
                        }

                        // FinishTime must be strictly earlier. With a cutoff of 10:00, an entry
                        // finishing at 09:59 is removed and one finishing at 10:00 stays.
                        if (part.IsNewArchive && (part.FinishTime < cutoff))
                        {
                            try
                            {
                                List<ArchiveDbConfig> dbList = itemForDelete.ArchiveDbConfigList;
                                if (dbList != null)
                                {
                                    ArchiveDbConfig configForDelete = dbList.Find(config => (config.DbId == part.Id));
                                    if (configForDelete != null)
                                    {
                                        dbList.Remove(configForDelete);
                                        // Saved once per removed entry, so an entry already
                                        // removed stays removed even if a later part throws.
                                        itemForDelete.Serialize();
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                ArchiveCommon.LogManager.LogError(exception, "fxkkgfkgfkfdgkdgf");
                            }
                        }
                    }
                }

                // Second pass: the removed entries' database files no longer match any id and are
                // deleted when last written more than a day ago. A file written three days ago
                // goes now; one written twelve hours ago waits for a later call.
                foreach (ArchiveLogicDriveConfig itemForDelete in configsForDelete)
                {
                    ArchiveManager2.DeleteOrphanDbFiles(itemForDelete);
                }
            }
        }

        /// <summary>
        /// Gives the earliest data time of the first part on this drive, in part-list order, that
        /// has one. firstTime stays DateTime.MinValue when the method returns false.
        /// </summary>
        public bool TryGetFirstDataTime(Guid logicDriveId, out DateTime firstTime)
        {
            firstTime = DateTime.MinValue;
            lock (this.syncRoot)
            {
                List<ArchiveLogicDrivePart> parts = this.ListDriveParts();
                if ((parts != null) && (parts.Count > 0))
                {
                    foreach (ArchiveLogicDrivePart part in parts)
                    {
                        if (part.LogicDriveId != logicDriveId)
                        {
                            continue;
                        }

                        // GetLastSyncTime returns null for new-archive list entries and for parts
                        // without timed files, so such parts are skipped.
                        DateTime? m = this.GetLastSyncTime(part.Id);
                        if (m.HasValue)
                        {
                            firstTime = m.Value;
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Deletes files in a volume's database folder whose names contain none of the volume's
        /// current, previous or listed database ids, provided they were last written more than a
        /// day ago.
        /// </summary>
        private static void DeleteOrphanDbFiles(ArchiveLogicDriveConfig driveConfig)
        {
            try
            {
                string directory = Path.Combine(driveConfig.ArchiveBaseDirectory, ArchiveFileManager.DatabaseFolder);
                if (Directory.Exists(directory))
                {
                    string[] files = Directory.GetFiles(directory);
                    foreach (string file in files)
                    {
                        try
                        {
                            // Only the name without its extension is matched, so every extension
                            // variant of a database is judged the same way.
                            string filename = Path.GetFileNameWithoutExtension(file);
                            if (filename != null)
                            {
                                bool needToDelete = true;
                                // Both sides are upper-cased and compared as substrings, so the id
                                // can appear anywhere in the name and letter case does not matter.
                                string upper = filename.ToUpperInvariant();
                                if (upper.Contains(driveConfig.CurId.ToString("N").ToUpperInvariant()))
                                {
                                    needToDelete = false;
                                }

                                if (upper.Contains(driveConfig.PrevId.ToString("N").ToUpperInvariant()))
                                {
                                    needToDelete = false;
                                }

                                // One match in the list is enough to keep the file. The loop keeps
                                // going, but the flag cannot flip back.
                                if (driveConfig.ArchiveDbConfigList != null)
                                {
                                    foreach (var config in driveConfig.ArchiveDbConfigList)
                                    {
                                        if (upper.Contains(config.DbId.ToString("N").ToUpperInvariant()))
                                        {
                                            needToDelete = false;
                                        }
                                    }
                                }

                                if (needToDelete)
                                {
                                    // если файл не обновлялся больше дня - удаляем
                                    double day = Math.Abs((
                                        DateTime.UtcNow - File.GetLastWriteTimeUtc(file)).TotalDays);
                                    // Math.Abs makes a last-write time in the future count by its
                                    // distance too. A file last written 30 hours ago is deleted;
                                    // one written 20 hours ago is kept.
                                    if (day > 1)
                                    {
                                        ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info(
                                            $"We delete the database file ({file}), becauseHe has an invalid identifier (DriveID = {driveConfig.ArchiveLogicDriveId}, archiveId = {driveConfig.ArchiveId})");
                                        File.Delete(file);
                                    }
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // A failure on one file is logged and the remaining files are still
                            // checked.
                            ArchiveCommon.LogManager.LogError(exception, "argfgffgfg");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ArchiveCommon.LogManager.LogError(exception, "ujdfuigjugdfmdfmdf");
            }
        }

        /// <summary>
        /// Rules in order: an outdated DbVersion always forces a new database; during init, or for
        /// an uninitialized part or one without a start time, never. The size checks run at most
        /// once per 600000 ms window (video and the other type each have their own), and outside
        /// that window the answer is false.
        /// </summary>
        private bool ShouldCreateNextDb(List<ArchiveLogicDrivePart> parts, DateTime eventTime, ArchiveLogicDrivePart lastPart, bool isInit)
        {
            try
            {
                // Returns true as soon as the newest entry was written under an older DbVersion.
                // This check runs before the init and time tests, so it applies even during
                // initialisation.
                if (lastPart.DbVersion < ArchiveDbConfig.CurrentDbVersion)
                {
                    DeepLogger.Debug(
                        $"ShouldCreateNextDb ret true, reason  ver1={lastPart.DbVersion} < ver2={ArchiveDbConfig.CurrentDbVersion}");
                    return true;
                }

                // An entry without a start time cannot be aged, and an uninitialized entry or an
                // init call never rolls over here.
                if (isInit || lastPart.NotInitialized || (!lastPart.StartTime.HasValue))
                {
                    return false;
                }

                // The indexer cannot miss, because the parts come from logicDrives under the same
                // lock. The flag selects which throttle window applies.
                var isVideo = this.logicDrives[lastPart.LogicDriveId].ArchiveType() == ArchiveTypes.Video;
                if (isVideo
                    ? ArchiveCommon.TimeHelper.IsIntervalElapsed(ref this.sizeCheckTimestamp, 600000)
                    : ArchiveCommon.TimeHelper.IsIntervalElapsed(ref this.otherSizeCheckTimestamp, 600000))
                {
                    // Sums every on-disk file of the part that shares its database base name; see
                    // GetDbFileLength.
                    long fileLength = this.GetDbFileLength(lastPart);

                    if (fileLength > MaxDbFileLength)
                    {
                        DeepLogger.Debug(
                            $"ShouldCreateNextDb ret true, reason(bigfile){fileLength}>{MaxDbFileLength}");
                        return true;
                    }

                    // Rolls over by age only when every enabled entry with a start time began more
                    // than 14 days from eventTime, in either direction. Entries that started 1 and
                    // 20 days earlier give false, because the 1-day one is too recent.
                    if (!parts.Where(db => db.StartTime.HasValue)
                        .All(db => Math.Abs((eventTime - db.StartTime.Value).TotalDays) > 14))
                    {
                        return false;
                    }

                    ArchiveVolume dataLocDriveConfig = this.logicDrives[lastPart.LogicDriveId];
                    // Without a base directory the drive size cannot be read, so only the cap
                    // above could have fired.
                    if (dataLocDriveConfig.LogicDriveConfig.ArchiveBaseDirectory != null)
                    {
                        var fullSize = this.settings.GetDriveInfo(
                            dataLocDriveConfig.LogicDriveConfig.ArchiveBaseDirectory).TotalSize;
                        // The smaller of the drive's total size and FileNumber() is the base for
                        // the share limit.
                        var size = Math.Min(fullSize, dataLocDriveConfig.FileNumber());
                        // With TotalSize 8 GiB and FileNumber() at least that large, the limit is
                        // 0.2 × 8 GiB = 1.6 GiB, so a 1.7 GiB database makes the method return
                        // true.
                        var sizeLimitForFile = DbFileShareOfDrive * size;
                        if (fileLength > sizeLimitForFile)
                        {
                            DeepLogger.Debug(
                                $"ShouldCreateNextDb ret true, reason(exceed th) {fileLength} > {sizeLimitForFile}");
                            return true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception during the checks means no roll-over.
                ArchiveCommon.LogManager.LogError(exception, "kfkdkfgdkgfdkdfgkdf");
            }

            return false;
        }

        /// <summary>
        /// Appends a new database entry to one volume of archiveType. The volumes are ranked first,
        /// then tried off network drives, then on network drives, and finally one is picked at
        /// random.
        /// </summary>
        private void CreateNextDb(DateTime eventTime, bool isInit, ArchiveTypes archiveType)
        {
            if (archiveType == ArchiveTypes.Video)
            {
                DeepLogger.Debug(
                    $"CreatingNextDb evTime={eventTime} isInit={isInit} archiveType={archiveType}");
            }

            // Only volumes of the requested archive type are candidates.
            var infos = this.logicDrives.Values.Where(logicDriveConfig => (logicDriveConfig.ArchiveType() == archiveType)).ToList();
            // Sealed volumes come first, because the negated comparison puts true before false.
            // Ties go to the volume with fewer listed databases, which spreads new entries out.
            // For sealed A with 3 entries, sealed B with 1 and unsealed C with 0, the order is B,
            // A, C.
            infos.Sort((drive, logicDrive) =>
            {
                try
                {
                    var compareValue = -drive.IsSealed().CompareTo(logicDrive.IsSealed());
                    if (compareValue != 0)
                    {
                        return compareValue;
                    }

                    var driveBases = 0;
                    var logicDriveBases = 0;
                    if (drive.LogicDriveConfig.ArchiveDbConfigList != null)
                    {
                        driveBases = drive.LogicDriveConfig.ArchiveDbConfigList.Count;
                    }

                    if (logicDrive.LogicDriveConfig.ArchiveDbConfigList != null)
                    {
                        logicDriveBases = logicDrive.LogicDriveConfig.ArchiveDbConfigList.Count;
                    }

                    return driveBases.CompareTo(logicDriveBases);
                }
                catch (Exception exception)
                {
                    // A comparison that throws is logged and treated as equal (0), so the sort
                    // still finishes.
                    ArchiveCommon.LogManager.LogError(exception, "fkjfdkkgdfgdf");
                }

                return 0;
            });

            // Сначала пытаемся сделать файл на несетевом диске
            foreach (ArchiveVolume info in infos)
            {
                // First pass skips network drives, so a local drive with room wins even when it
                // ranks lower.
                if (this.TryCreateDbOn(eventTime, info, false, isInit))
                {
                    return;
                }
            }

            // Если не получилось, допускаем и сетевые диски
            foreach (ArchiveVolume info in infos)
            {
                // Second pass accepts network drives but still requires more than 512 MiB free.
                if (this.TryCreateDbOn(eventTime, info, true, isInit))
                {
                    return;
                }
            }

            // When no drive has room, a random volume of the type gets the entry without any
            // free-space or seal check. No entry is added when the type has no volumes at all.
            if (infos.Count > 0)
            {
                var rand = new Random();
                var index = rand.Next(infos.Count);
                DeepLogger.Debug($"CreateDbOn random drive inde x= {index}");
                ArchiveManager2.AddDbConfig(eventTime, infos[index], isInit);
            }
        }

        /// <summary>
        /// Adds an entry to this volume and returns true only if its drive passes the network and
        /// free-space tests. Any exception, such as a failure reading the drive, gives false.
        /// </summary>
        private bool TryCreateDbOn(DateTime eventTime, ArchiveVolume drive, bool allowNetwork, bool isInit)
        {
            try
            {
                var driveInfo = this.settings.GetDriveInfo(drive.LogicDriveConfig.ArchiveBaseDirectory);

                // сетевой диск когда не хватает первоначального места - использовать локальный
                if ((driveInfo.DriveType == DriveType.Network) && (!allowNetwork))
                {
                    // In the first CreateNextDb pass network drives are refused outright, whatever
                    // their free space.
                    return false;
                }

                // Strictly more than 512 MiB must be free. Exactly 512 MiB is not enough.
                if (driveInfo.AvailableFreeSpace > MinFreeSpaceForDb)
                {
                    ArchiveManager2.AddDbConfig(eventTime, drive, isInit);
                    return true;
                }
            }
            catch (Exception exception)
            {
                ArchiveCommon.LogManager.LogError(exception, "dfiggomdgfmlgdfdfg");
            }

            return false;
        }

        /// <summary>
        /// Appends one database entry to the volume's config list and saves the config at once.
        /// NotInitialized follows isInit, and DbVersion is always the current one, so the new entry
        /// never triggers the version roll-over.
        /// </summary>
        private static void AddDbConfig(DateTime eventTime, ArchiveVolume drive, bool isInit)
        {
            DeepLogger.Debug($"add file to list eventTime={eventTime}, isInit={isInit}");
            if (drive.LogicDriveConfig.ArchiveDbConfigList == null)
            {
                // A volume whose list was never created gets an empty one here, so the first entry
                // can be added.
                drive.LogicDriveConfig.ArchiveDbConfigList = new List<ArchiveDbConfig>();
            }

            // StartTime and FinishTime both begin at eventTime. UpdateArchiveTimes widens them
            // later as new times arrive.
            drive.LogicDriveConfig.ArchiveDbConfigList.Add(
                new ArchiveDbConfig
                {
                    DbId = Guid.NewGuid(),
                    StartTime = eventTime,
                    FinishTime = eventTime,
                    NotInitialized = isInit,
                    DbVersion = ArchiveDbConfig.CurrentDbVersion
                });
            // The config is written immediately, so the entry survives even if the caller never
            // saves configs.
            drive.LogicDriveConfig.Serialize();
            DeepLogger.Debug($"list size after adding {drive.LogicDriveConfig.ArchiveDbConfigList.Count}");
        }

        /// <summary>
        /// All parts of all volumes, in the combined order built by ListDrivePartsWhere.
        /// </summary>
        public List<ArchiveLogicDrivePart> ListDriveParts() 
        { 
            return this.ListDrivePartsWhere(archiveLogicDrive => true); 
        }

        /// <summary>
        /// Parts of volumes of one archive type only, in the same order.
        /// </summary>
        public List<ArchiveLogicDrivePart> ListDriveParts(ArchiveTypes archiveType)
        {
            return this.ListDrivePartsWhere(
                archiveLogicDrive => (archiveLogicDrive.ArchiveType() == archiveType));
        }

        /// <summary>
        /// Builds a new list on each call. Each volume's current and previous slots are inserted in
        /// start-time order, and every volume's config-list entries are appended after them in
        /// their own order.
        /// </summary>
        private List<ArchiveLogicDrivePart> ListDrivePartsWhere(Func<ArchiveVolume, bool> filter)
        {
            lock (this.syncRoot)
            {
                var items = new List<ArchiveLogicDrivePart>();

                // The filter is applied to a snapshot of the volumes, so filtering cannot change
                // logicDrives during the loops below.
                var archiveLogicDrives = this.logicDrives.Values.Where(filter).ToList();

                // Добавляем активные файлы
                foreach (ArchiveVolume logicDrive in archiveLogicDrives)
                {
                    // An empty id marks an unused slot, which produces no part.
                    if (logicDrive.LogicDriveConfig.CurId != Guid.Empty)
                    {
                        // The insertion index ends one past the last item with an earlier start.
                        // With items starting at 10 and 20, a slot starting at 15 goes to index 1.
                        // A start equal to an existing one goes before it.
                        var insertIndex = 0;
                        for (var j = 0; j < items.Count; j++)
                        {
                            if (logicDrive.LogicDriveConfig.CurStartTime > items[j].StartTime)
                            {
                                insertIndex = j + 1;
                            }
                        }

                        items.Insert(
                            insertIndex,
                            new ArchiveLogicDrivePart(
                                logicDrive.LogicDriveConfig.CurId,
                                logicDrive.LogicDriveConfig.ArchiveLogicDriveId,
                                logicDrive.LogicDriveConfig.CurStartTime,
                                logicDrive.LogicDriveConfig.CurFinishTime,
                                false,
                                false,
                                0));
                    }

                    // The previous slot uses the same insertion rule. It is placed after the
                    // current slot of the same volume has already been inserted.
                    if (logicDrive.LogicDriveConfig.PrevId != Guid.Empty)
                    {
                        var insertIndex = 0;
                        for (var j = 0; j < items.Count; j++)
                        {
                            if (logicDrive.LogicDriveConfig.PrevStartTime > items[j].StartTime)
                            {
                                insertIndex = j + 1;
                            }
                        }

                        items.Insert(
                            insertIndex,
                            new ArchiveLogicDrivePart(
                                logicDrive.LogicDriveConfig.PrevId,
                                logicDrive.LogicDriveConfig.ArchiveLogicDriveId,
                                logicDrive.LogicDriveConfig.PrevStartTime,
                                logicDrive.LogicDriveConfig.PrevFinishTime,
                                false,
                                false,
                                0));
                    }
                }

                // Добавляем базы из списка конфигурации
                var compressedItems = new List<ArchiveLogicDrivePart>();
                // A volume with a null list contributes no list entries.
                foreach (ArchiveVolume logicDrive in archiveLogicDrives)
                {
                    if (logicDrive.LogicDriveConfig.ArchiveDbConfigList == null)
                    {
                        continue;
                    }

                    foreach (ArchiveDbConfig archiveDatabase in logicDrive.LogicDriveConfig.ArchiveDbConfigList)
                    {
                        // Each list entry carries its own NotInitialized flag and DbVersion, which
                        // CreateArchive and ShouldCreateNextDb read. Slot parts are built with
                        // false and 0 instead.
                        compressedItems.Add(
                            new ArchiveLogicDrivePart(
                                archiveDatabase.DbId,
                                logicDrive.LogicDriveConfig.ArchiveLogicDriveId,
                                archiveDatabase.StartTime,
                                archiveDatabase.FinishTime,
                                true,
                                archiveDatabase.NotInitialized,
                                archiveDatabase.DbVersion));
                    }
                }

                // Uninitialized entries come first, because the negated CompareTo puts true before
                // false. The rest are ordered by start time, with a missing start treated as
                // DateTime.MinValue so it sorts earliest.
                compressedItems.Sort((first, second) =>
                {
                    var compareValue = -first.NotInitialized.CompareTo(second.NotInitialized);
                    if (compareValue != 0)
                    {
                        return compareValue;
                    }

                    var firstValue = first.StartTime ?? DateTime.MinValue;
                    var secondValue = second.StartTime ?? DateTime.MinValue;
                    return firstValue.CompareTo(secondValue);
                });

                // В итоге получаем список: сначала активные файлы по времени, потом базы из конфигурации
                items.AddRange(compressedItems);
                // The caller owns the returned list, so reversing or filtering it does not affect
                // later calls.
                return items;
            }
        }

        /// <summary>
        /// A copy, so callers can iterate it without holding the lock.
        /// </summary>
        public List<Guid> GetDriveIds()
        {
            lock (this.syncRoot)
            {
                return new List<Guid>(this.driveIds);
            }
        }

        /// <summary>
        /// Records one frame. The global latest time only rises, and each channel's newest file and
        /// time are kept separately for video and sound. Other frame types only affect
        /// lastFrameTime.
        /// </summary>
        public void RecordFrame(Guid channelId, DateTime frameTime, Guid fileId, FrameTypes frameType)
        {
            lock (this.syncRoot)
            {
                // An older or equal frameTime leaves the global value unchanged.
                if (this.lastFrameTime < frameTime)
                {
                    this.lastFrameTime = frameTime;
                }

                switch (frameType)
                {
                    case FrameTypes.Video:
                        // The first frame seen for a channel sets both its file and its time,
                        // whatever that time is.
                        if (!this.lastVideoFileIds.ContainsKey(channelId))
                        {
                            this.lastVideoFileIds.Add(channelId, fileId);
                            this.lastVideoTimes.Add(channelId, frameTime);
                        }
                        else if (this.lastVideoTimes[channelId] < frameTime)
                        {
                            // Only a strictly later frame moves the channel to the new file. An
                            // equal time keeps the file recorded first.
                            this.lastVideoFileIds[channelId] = fileId;
                            this.lastVideoTimes[channelId] = frameTime;
                        }

                        break;
                    case FrameTypes.Sound:
                        if (!this.lastSoundFileIds.ContainsKey(channelId))
                        {
                            this.lastSoundFileIds.Add(channelId, fileId);
                            this.lastSoundTimes.Add(channelId, frameTime);
                        }
                        else if (this.lastSoundTimes[channelId] < frameTime)
                        {
                            this.lastSoundFileIds[channelId] = fileId;
                            this.lastSoundTimes[channelId] = frameTime;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Scans the drive's files in stored order and returns the first independent-frame time any
        /// header gives for the channel. After SortDbFiles that is the file with the earliest
        /// MinDateTime. An unknown drive gives null.
        /// </summary>
        public DateTime? GetFirstFrameTime(Guid driveId, Guid channelId, FrameTypes frameType)
        {
            lock (this.syncRoot)
            {
                if (!this.fileListsByDrive.ContainsKey(driveId))
                {
                    return default;
                }

                for (var j = 0; j < this.fileListsByDrive[driveId].Count; j++)
                {
                    var firstFrame = this.fileListsByDrive[driveId][j].Header.GetFirstIndependentFrameDateTime(
                        channelId, 
                        frameType);

                    if (firstFrame != null)
                    {
                        return firstFrame;
                    }
                }

                return default;
            }
        }

        /// <summary>
        /// Returns the file recorded by RecordFrame for this channel and frame type, or Guid.Empty
        /// when none is recorded or the type is neither video nor sound.
        /// </summary>
        public Guid GetFirstFrameDbId(Guid channelId, FrameTypes frameType)
        {
            lock (this.syncRoot)
            {
                switch (frameType)
                {
                    case FrameTypes.Video:
                        return this.lastVideoFileIds.ContainsKey(channelId) ? this.lastVideoFileIds[channelId] : Guid.Empty;
                    case FrameTypes.Sound:
                        return this.lastSoundFileIds.ContainsKey(channelId) ? this.lastSoundFileIds[channelId] : Guid.Empty;
                    default:
                        return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Resolves the channel's recorded file through FindDbFile and asks its header for the last
        /// frame position. Returns null when the file is gone, the header lacks the position data,
        /// or the header has no position for the channel.
        /// </summary>
        public ArchivePos GetLastFramePosition(Guid channelId, FrameTypes frameType)
        {
            lock (this.syncRoot)
            {
                switch (frameType)
                {
                    case FrameTypes.Video:
                    {
                        if (this.lastVideoFileIds.ContainsKey(channelId))
                        {
                            ArchiveFileBase file = this.FindDbFile(this.lastVideoFileIds[channelId]);
                            // Video requires the header's LastFramePosition to exist before asking
                            // for the channel's position; the sound branch checks
                            // LastSoundFramePosition instead.
                            if (file != null && file.Header != null && file.Header.LastFramePosition != null)
                            {
                                var position = file.Header.GetLastFramePosition(
                                    channelId,
                                    frameType);
                                if (position.HasValue)
                                {
                                    return new ArchivePos(file.GetFileId(), position.Value);
                                }
                            }
                        }

                        break;
                    }

                    case FrameTypes.Sound:
                    {
                        if (this.lastSoundFileIds.ContainsKey(channelId))
                        {
                            var file = this.FindDbFile(this.lastSoundFileIds[channelId]);
                            if (file != null && file.Header != null && file.Header.LastSoundFramePosition != null)
                            {
                                var position = file.Header.GetLastFramePosition(
                                    channelId,
                                    frameType);
                                if (position.HasValue)
                                {
                                    return new ArchivePos(file.GetFileId(), position.Value);
                                }
                            }
                        }

                        break;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The newest frame time recorded by RecordFrame for the channel, or null when none exists
        /// or the type is neither video nor sound.
        /// </summary>
        public DateTime? GetLastFrameTime(Guid channelId, FrameTypes frameType)
        {
            lock (this.syncRoot)
            {
                switch (frameType)
                {
                    case FrameTypes.Video:
                        if (this.lastVideoTimes.ContainsKey(channelId))
                        {
                            return this.lastVideoTimes[channelId];
                        }

                        break;
                    case FrameTypes.Sound:
                        if (this.lastSoundTimes.ContainsKey(channelId))
                        {
                            return this.lastSoundTimes[channelId];
                        }

                        break;
                }

                return default;
            }
        }

        /// <summary>
        /// Lists channels with recorded frames of the type, as a copy. Any type other than video or
        /// sound throws ArgumentException.
        /// </summary>
        public List<Guid> GetFrameStreamIds(FrameTypes frameType)
        {
            lock (this.syncRoot)
            {
                switch (frameType)
                {
                    case FrameTypes.Video:
                        return new List<Guid>(this.lastVideoFileIds.Keys);
                    case FrameTypes.Sound:
                        return new List<Guid>(this.lastSoundFileIds.Keys);
                }

                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Adds a channel name (first one wins) and appends a content type to the channel's type
        /// list if it is not already there. Calling again with a new type extends the list and
        /// leaves the name alone.
        /// </summary>
        public void RegisterChannel(Guid channelId, string name, ArchiveChannelType channelType)
        {
            lock (this.syncRoot)
            {
                if (!this.channelNames.ContainsKey(channelId))
                {
                    this.channelNames.Add(channelId, name);
                }

                var channelTypeList = new List<ArchiveChannelType>();
                // TryGetValue overwrites the list created above. A channel seen for the first time
                // gets a new list stored in the dictionary.
                if (!this.channelTypes.TryGetValue(channelId, out channelTypeList))
                {
                    channelTypeList = new List<ArchiveChannelType>();
                    this.channelTypes.Add(channelId, channelTypeList);
                }

                if (!channelTypeList.Contains(channelType))
                {
                    channelTypeList.Add(channelType);
                }
            }
        }

        public bool HasChannelName(Guid channelId)
        {
            lock (this.syncRoot)
            {
                return this.channelNames.ContainsKey(channelId);
            }
        }

        /// <summary>
        /// Unknown channels give an empty string rather than throwing.
        /// </summary>
        public string GetChannelName(Guid channelId)
        {
            lock (this.syncRoot)
            {
                if (!this.channelNames.ContainsKey(channelId))
                {
                    return string.Empty;
                }

                return this.channelNames[channelId];
            }
        }

        /// <summary>
        /// Appends the localized video label and then the audio label to the name. A channel
        /// registered with audio and then video still gives name, video label, audio label, in that
        /// order. An unknown channel gives an empty string.
        /// </summary>
        public string GetChannelDisplayName(Guid channelId)
        {
            lock (this.syncRoot)
            {
                if (!this.channelNames.ContainsKey(channelId))
                {
                    return string.Empty;
                }

                var value = this.channelNames[channelId];

                if (!this.channelTypes.ContainsKey(channelId))
                {
                    return value;
                }

                if (this.channelTypes[channelId].Contains(ArchiveChannelType.video))
                {
                    value = value + " " + LocalizedResources.ChannelStrings.ChannelLabels.GetVideoLabel();
                }

                if (this.channelTypes[channelId].Contains(ArchiveChannelType.audio))
                {
                    value = value + " " + LocalizedResources.ChannelStrings.ChannelLabels.GetAudioLabel();
                }

                return value;
            }
        }

        /// <summary>
        /// Calls CreateArchive for video and for structured text data, which may append new
        /// databases. Each returned entry then has its volume's current times and its own start and
        /// finish widened to include time.
        /// </summary>
        public void UpdateArchiveTimes(DateTime time)
        {
            lock (this.syncRoot)
            {
                var archiveTypes = new List<Guid>();
                archiveTypes.Add(this.CreateArchive(time, false, ArchiveTypes.Video));
                archiveTypes.Add(this.CreateArchive(time, false, ArchiveTypes.StructuredTextData));
                foreach (Guid archiveId in archiveTypes)
                {
                    // Guid.Empty means CreateArchive had nothing to return for that type, so there
                    // is nothing to update.
                    if (archiveId == Guid.Empty)
                    {
                        continue;
                    }

                    // The part is looked up again to find its volume, because CreateArchive
                    // returns only an id.
                    ArchiveLogicDrivePart part = this.ListDriveParts().Find(candidate => (candidate.Id == archiveId));
                    if ((part != null) && this.logicDrives.TryGetValue(part.LogicDriveId, out ArchiveVolume config2))
                    {
                        // The volume's current-slot times are updated through its config. What
                        // NewArchive_CurUpdateTimes changes is decided by that config type.
                        config2.LogicDriveConfig.NewArchive_CurUpdateTimes(time);
                        // the listed database's range takes in the time too: searches and the cutoff read the list's times
                        var listed = config2.LogicDriveConfig.ArchiveDbConfigList?.Find(db => db.DbId == archiveId);
                        // The negated tests also fire when a bound is null, because a lifted
                        // comparison with null is false. With a range of 10:00–10:30, time 10:45
                        // moves the finish to 10:45 and time 09:50 moves the start to 09:50. The
                        // change is in memory only until the config is saved.
                        if (listed != null && !(listed.StartTime <= time))
                            listed.StartTime = time;
                        if (listed != null && !(listed.FinishTime >= time))
                            listed.FinishTime = time;
                    }
                }
            }
        }

        /// <summary>
        /// Saves every volume config. A config that fails is logged and skipped, and the result
        /// stays true; false comes only when the outer block itself throws.
        /// </summary>
        public bool WriteLogicDriveConfigs()
        {
            try
            {
                lock (this.syncRoot)
                {
                    foreach (ArchiveVolume config in this.logicDrives.Values)
                    {
                        try
                        {
                            config.LogicDriveConfig.Serialize();
                        }
                        catch (Exception exception)
                        {
                            ArchiveCommon.LogManager.LogError(exception, string.Empty);
                        }
                    }

                    return true;
                }
            }
            catch (Exception exception)
            {
                ArchiveCommon.LogManager.LogError(exception, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// The first type registered for the channel. A channel registered with an empty list would
        /// give the enum's default value, and an unknown channel gives undefined.
        /// </summary>
        public ArchiveChannelType GetFirstChannelType(Guid channelId)
        {
            lock (this.syncRoot)
            {
                return this.channelTypes.ContainsKey(channelId)
                    ? this.channelTypes[channelId].FirstOrDefault()
                    : ArchiveChannelType.undefined;
            }
        }

        /// <summary>
        /// Copies of the keys, so callers can enumerate them after the lock is released.
        /// </summary>
        public List<Guid> GetChannelIds()
        {
            lock (this.syncRoot)
            {
                return new List<Guid>(this.channelNames.Keys);
            }
        }

        /// <summary>
        /// Channels whose type list contains the given type, in dictionary enumeration order.
        /// </summary>
        public List<Guid> GetIdsByChannelType(ArchiveChannelType channelType)
        {
            lock (this.syncRoot)
            {
                var result = new List<Guid>();
                foreach (KeyValuePair<Guid, List<ArchiveChannelType>> pair in this.channelTypes)
                {
                    if (pair.Value.Contains(channelType))
                    {
                        result.Add(pair.Key);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Must run before AddDbFile, ContainsDbFile, RemoveDbFile and GetDbFiles for this drive.
        /// Those methods index the per-drive collections directly and throw KeyNotFoundException
        /// for an unregistered id. Repeat calls change nothing.
        /// </summary>
        public void RegisterDrive(Guid driveId)
        {
            lock (this.syncRoot)
            {
                if (!this.driveIds.Contains(driveId))
                {
                    this.driveIds.Add(driveId);
                }

                if (!this.filesByDrive.ContainsKey(driveId))
                {
                    this.filesByDrive.Add(driveId, new Dictionary<Guid, ArchiveFileBase>());
                }

                if (!this.fileListsByDrive.ContainsKey(driveId))
                {
                    this.fileListsByDrive.Add(driveId, new List<ArchiveFileBase>());
                }
            }
        }

        public bool HasDrive(Guid driveId)
        {
            lock (this.syncRoot)
            {
                return this.driveIds.Contains(driveId);
            }
        }

        /// <summary>
        /// Null throws ArgumentNullException. A second volume with an already registered
        /// ArchiveLogicDriveId is ignored, so the first one registered stays.
        /// </summary>
        public void AddLogicDrive(ArchiveVolume drive)
        {
            lock (this.syncRoot)
            {
                if (drive == null)
                {
                    throw new ArgumentNullException();
                }

                if (!this.logicDrives.ContainsKey(drive.LogicDriveConfig.ArchiveLogicDriveId))
                {
                    this.logicDrives.Add(drive.LogicDriveConfig.ArchiveLogicDriveId, drive);
                }
            }
        }

        /// <summary>
        /// Removing a volume leaves its files indexed. RemoveDbFile later skips the size update for
        /// them, and their parts disappear from every part list.
        /// </summary>
        public void RemoveLogicDrive(Guid logicDriveId)
        {
            lock (this.syncRoot)
            {
                if (this.logicDrives.ContainsKey(logicDriveId))
                {
                    this.logicDrives.Remove(logicDriveId);
                }
            }
        }

        public bool ContainsLogicDrive(Guid logicDriveId)
        {
            lock (this.syncRoot)
            {
                return this.logicDrives.ContainsKey(logicDriveId);
            }
        }

        public bool TryGetLogicDrive(Guid logicDriveId, out ArchiveVolume drive)
        {
            lock (this.syncRoot)
            {
                return this.logicDrives.TryGetValue(logicDriveId, out drive);
            }
        }

        /// <summary>
        /// Finds the part by id across all volumes and returns its volume's config, or null when
        /// either is unknown.
        /// </summary>
        public ArchiveLogicDriveConfig GetDriveConfig(Guid partId)
        {
            lock (this.syncRoot)
            {
                ArchiveLogicDrivePart part = this.ListDriveParts().Find(candidate => candidate.Id == partId);
                if (part == null)
                {
                    return null;
                }

                if (this.logicDrives.TryGetValue(part.LogicDriveId, out ArchiveVolume logicDriveConfig))
                {
                    return logicDriveConfig.LogicDriveConfig;
                }

                return null;
            }
        }

        /// <summary>
        /// A snapshot list of the registered volumes. The volume objects themselves are shared, not
        /// copied.
        /// </summary>
        public List<ArchiveVolume> GetLogicDrives()
        {
            lock (this.syncRoot)
            {
                return this.logicDrives.Values.ToList();
            }
        }

        /// <summary>
        /// Indexes a file under a registered drive. Its header's logical drive must already be
        /// added, or GardalorException is thrown before anything changes. A file id already present
        /// on the drive is ignored, so a file is never counted twice.
        /// </summary>
        public void AddDbFile(Guid driveId, ArchiveFileBase file)
        {
            lock (this.syncRoot)
            {
                if (file == null)
                {
                    throw new ArgumentNullException();
                }

                if (!this.logicDrives.ContainsKey(file.Header.LogicDriveId))
                {
                    throw new GardalorException(
                        $"Failed to add a file ({file.GetFileId()}), becauseThe file added is incorrect log.disk ({file.Header.LogicDriveId}).");
                }

                if (!this.filesByDrive[driveId].ContainsKey(file.GetFileId()))
                {
                    this.filesByDrive[driveId].Add(file.GetFileId(), file);
                    this.fileListsByDrive[driveId].Add(file);
                    // The volume's running size grows by the file's size. For example, 10 GB plus
                    // a 1 GB file gives 11 GB. RemoveDbFile subtracts the same amount.
                    this.logicDrives[file.Header.LogicDriveId].SetCurrentSize(this.logicDrives[file.Header.LogicDriveId].CurrentSize() + file.GetSize());

                    // The part list is created on the first file, so a key in filesByPart always
                    // means the part had at least one file.
                    if (!this.filesByPart.ContainsKey(file.Header.DbId))
                    {
                        this.filesByPart.Add(
                            file.Header.DbId,
                            new List<ArchiveFileBase>());
                    }

                    this.filesByPart[file.Header.DbId].Add(file);
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a drive that was never registered.
        /// </summary>
        public bool ContainsDbFile(Guid driveId, Guid fileId)
        {
            lock (this.syncRoot)
            {
                return this.filesByDrive[driveId].ContainsKey(fileId);
            }
        }

        /// <summary>
        /// Undoes AddDbFile: subtracts the size when the volume still exists, then removes the file
        /// from the ordered list, the id map and the part lists. Unknown file ids are ignored.
        /// </summary>
        public void RemoveDbFile(Guid driveId, Guid fileId)
        {
            lock (this.syncRoot)
            {
                if (!this.filesByDrive[driveId].ContainsKey(fileId))
                {
                    return;
                }

                if (this.logicDrives.ContainsKey(this.filesByDrive[driveId][fileId].Header.LogicDriveId))
                {
                    var volume = this.logicDrives[this.filesByDrive[driveId][fileId].Header.LogicDriveId];
                    volume.SetCurrentSize(volume.CurrentSize() - this.filesByDrive[driveId][fileId].GetSize());
                }

                // The file object is read from the map before its key is removed, so the list
                // removal still has the instance to match.
                this.fileListsByDrive[driveId].Remove(this.filesByDrive[driveId][fileId]);
                this.filesByDrive[driveId].Remove(fileId);

                // Every part list is scanned, and the first entry with the file id is removed from
                // each. A part whose last file goes keeps an empty list, which CleanupEmptyParts
                // looks for.
                foreach (List<ArchiveFileBase> files in this.filesByPart.Values)
                {
                    for (var i = 0; i < files.Count; i++)
                    {
                        if (files[i].GetFileId() == fileId)
                        {
                            files.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy, empty for an unknown part, so callers may sort or reverse it freely.
        /// </summary>
        public List<ArchiveFileBase> GetDbFilesForPart(Guid partId)
        {
            lock (this.syncRoot)
            {
                this.filesByPart.TryGetValue(partId, out List<ArchiveFileBase> files);
                if (files == null)
                {
                    files = new List<ArchiveFileBase>();
                }

                var result = new List<ArchiveFileBase>();
                foreach (ArchiveFileBase file in files)
                {
                    result.Add(file);
                }

                return result;
            }
        }

        /// <summary>
        /// For a part that is not a new-archive list entry, walks its files in stored order and
        /// takes the first header that has a MinDateTime or MinEventDateTime. It returns the
        /// TimeHelper.Min of the two; otherwise null.
        /// </summary>
        public DateTime? GetLastSyncTime(Guid partId)
        {
            ArchiveLogicDrivePart part;
            lock (this.syncRoot)
            {
                part = this.ListDriveParts().Find(candidate => (candidate.Id == partId));
                if (part != null && !part.IsNewArchive)
                {
                    var fileList = this.GetDbFilesForPart(partId);
                    if ((fileList != null) && (fileList.Count > 0))
                    {
                        foreach (ArchiveFileBase file in fileList)
                        {
                            if (file.Header != null)
                            {
                                var date = file.Header.MinDateTime;
                                // MinEventDateTime is the fallback. A header with neither value is
                                // skipped, and the next file is tried.
                                if (!date.HasValue)
                                {
                                    date = file.Header.MinEventDateTime;
                                    if (!date.HasValue)
                                    {
                                        continue;
                                    }
                                }

                                return ArchiveCommon.TimeHelper.Min(
                                    file.Header.MinDateTime,
                                    file.Header.MinEventDateTime);
                            }
                        }
                    }
                }

                return default;
            }
        }

        /// <summary>
        /// Goes through parts in list order and returns the first time GetLastSyncTime finds, or
        /// null.
        /// </summary>
        public DateTime? GetEarliestDataTime()
        {
            lock (this.syncRoot)
            {
                var archiveParts = this.ListDriveParts();
                if ((archiveParts != null) && (archiveParts.Count > 0))
                {
                    foreach (var archivePart in archiveParts)
                    {
                        DateTime? minDate = this.GetLastSyncTime(archivePart.Id);
                        if (minDate.HasValue)
                        {
                            return minDate;
                        }
                    }
                }

                return default;
            }
        }

        /// <summary>
        /// Walks parts from last to first, skipping new-archive list entries, and their files from
        /// last to first. It returns TimeHelper.Max of the first header that has a MaxDateTime or
        /// MaxEventDateTime.
        /// </summary>
        public DateTime? GetLatestDataTime()
        {
            lock (this.syncRoot)
            {
                var archiveParts = this.ListDriveParts();
                if ((archiveParts != null) && (archiveParts.Count > 0))
                {
                    // Both lists are fresh copies (ListDriveParts builds one and GetDbFilesForPart
                    // copies), so reversing them leaves the stored order intact.
                    archiveParts.Reverse();
                    foreach (var archivePart in archiveParts)
                    {
                        if (archivePart.IsNewArchive)
                        {
                            continue;
                        }


                        var fileList = this.GetDbFilesForPart(archivePart.Id);
                        if ((fileList != null) && (fileList.Count > 0))
                        {
                            fileList.Reverse();
                            foreach (ArchiveFileBase file in fileList)
                            {
                                if (file.Header != null)
                                {
                                    var date = file.Header.MaxDateTime;
                                    if (!date.HasValue)
                                    {
                                        date = file.Header.MaxEventDateTime;
                                        if (!date.HasValue)
                                        {
                                            continue;
                                        }
                                    }

                                    return ArchiveCommon.TimeHelper.Max(
                                        file.Header.MaxDateTime,
                                        file.Header.MaxEventDateTime);
                                }
                            }
                        }
                    }
                }

                return default;
            }
        }

        /// <summary>
        /// Picks the file holding the channel's frame at time by scanning the drive's files
        /// newest-first; it assumes SortDbFiles ordered them. Files F1 08–09, F2 10–11 and F3 12–13
        /// at 10:30 give F2. At 11:30 the scan stops at F2, having F3. At 14:00 F3 is taken as the
        /// only candidate. An unknown drive gives null.
        /// </summary>
        public ArchiveFileBase FindDbFileForFrame(Guid driveId, Guid channelId, DateTime time, bool strictSearch, FrameTypes frameType)
        {
            lock (this.syncRoot)
            {
                if (!this.fileListsByDrive.ContainsKey(driveId))
                {
                    return null;
                }

                ArchiveFileBase alternate = null;

                switch (frameType)
                {
                    case FrameTypes.Video:
                    {
                        if (strictSearch)
                        {
                            // Strict video search: files without a MaxDateTime are skipped, and
                            // the last remembered candidate is returned when the scan stops or
                            // ends.
                            for (var j = this.fileListsByDrive[driveId].Count - 1; j >= 0; j--)
                            {
                                ArchiveFileBase file = this.fileListsByDrive[driveId][j];
                                var maxfileDateTime = file.Header.MaxDateTime;
                                if (maxfileDateTime.HasValue)
                                {
                                    // A file ending before time, once a candidate exists, means
                                    // every remaining file is older, so the scan stops.
                                    if (maxfileDateTime < time && alternate != null)
                                    {
                                        break;
                                    }

                                    DateTime? lastFrameDateTime = file.Header.GetLastFrameDateTime(
                                        channelId,
                                        frameType);
                                    if (lastFrameDateTime.HasValue)
                                    {
                                        // A file qualifies when its last frame reaches time.
                                        // Without any candidate yet, the newest file with any
                                        // frame for the channel is taken as a fallback.
                                        if (lastFrameDateTime >= time || alternate == null)
                                        {
                                            alternate = file;
                                            DateTime? firstFrameDateTime = file.Header.GetFirstFrameDateTime(
                                                channelId,
                                                frameType);
                                            // Returns at once when time falls within the file's
                                            // first and last frame for the channel.
                                            if (firstFrameDateTime.HasValue
                                                && lastFrameDateTime >= time
                                                && firstFrameDateTime <= time)
                                            {
                                                return alternate;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The non-strict video search differs only at the stop: the candidate
                            // is replaced by the file RecordFrame last recorded for the channel,
                            // when that file is on this drive. If the scan runs out without
                            // stopping, no replacement happens.
                            for (var j = this.fileListsByDrive[driveId].Count - 1; j >= 0; j--)
                            {
                                ArchiveFileBase file = this.fileListsByDrive[driveId][j];
                                var maxfileDateTime = file.Header.MaxDateTime;
                                if (maxfileDateTime.HasValue)
                                {
                                    if (maxfileDateTime < time && alternate != null)
                                    {
                                        // The replacement goes through GetFirstFrameDbId, which
                                        // returns the channel's recorded file id.
                                        Guid lastId = this.GetFirstFrameDbId(channelId, frameType);
                                        if (lastId != Guid.Empty && this.filesByDrive[driveId].ContainsKey(lastId))
                                        {
                                            alternate = this.filesByDrive[driveId][lastId];
                                        }

                                        break;
                                    }

                                    DateTime? lastFrameDateTime = file.Header.GetLastFrameDateTime(
                                        channelId,
                                        frameType);
                                    if (lastFrameDateTime.HasValue)
                                    {
                                        if (lastFrameDateTime >= time || alternate == null)
                                        {
                                            alternate = this.fileListsByDrive[driveId][j];
                                            DateTime? firstFrameDateTime = file.Header.GetFirstFrameDateTime(
                                                channelId,
                                                frameType);
                                            if (firstFrameDateTime.HasValue
                                                && lastFrameDateTime >= time
                                                && firstFrameDateTime <= time)
                                            {
                                                return alternate;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    }

                    case FrameTypes.Sound:
                    {
                        if (strictSearch)
                        {
                            for (var j = this.fileListsByDrive[driveId].Count - 1; j >= 0; j--)
                            {
                                ArchiveFileBase file = this.fileListsByDrive[driveId][j];
                                // Sound searches test the header's MaxSoundDateTime instead of
                                // MaxDateTime. Otherwise the strict and non-strict rules match the
                                // video branches.
                                var maxfileDateTime = file.Header.MaxSoundDateTime;
                                if (maxfileDateTime.HasValue)
                                {
                                    if (maxfileDateTime < time && alternate != null)
                                    {
                                        break;
                                    }

                                    DateTime? lastFrameDateTime = file.Header.GetLastFrameDateTime(
                                        channelId,
                                        frameType);
                                    if (lastFrameDateTime.HasValue)
                                    {
                                        if (lastFrameDateTime >= time || alternate == null)
                                        {
                                            alternate = file;
                                            DateTime? firstFrameDateTime = file.Header.GetFirstFrameDateTime(
                                                channelId,
                                                frameType);
                                            if (firstFrameDateTime.HasValue
                                                && lastFrameDateTime >= time
                                                && firstFrameDateTime <= time)
                                            {
                                                return alternate;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (var j = this.fileListsByDrive[driveId].Count - 1; j >= 0; j--)
                            {
                                ArchiveFileBase file = this.fileListsByDrive[driveId][j];
                                var maxfileDateTime = file.Header.MaxSoundDateTime;
                                if (maxfileDateTime.HasValue)
                                {
                                    if (maxfileDateTime < time && alternate != null)
                                    {
                                        Guid lastId = this.GetFirstFrameDbId(channelId, frameType);
                                        if (lastId != Guid.Empty && this.filesByDrive[driveId].ContainsKey(lastId))
                                        {
                                            alternate = this.filesByDrive[driveId][lastId];
                                        }

                                        break;
                                    }

                                    DateTime? lastFrameDateTime = file.Header.GetLastFrameDateTime(
                                        channelId,
                                        frameType);
                                    if (lastFrameDateTime.HasValue)
                                    {
                                        if (lastFrameDateTime >= time || alternate == null)
                                        {
                                            alternate = this.fileListsByDrive[driveId][j];
                                            DateTime? firstFrameDateTime = file.Header.GetFirstFrameDateTime(
                                                channelId,
                                                frameType);
                                            if (firstFrameDateTime.HasValue
                                                && lastFrameDateTime >= time
                                                && firstFrameDateTime <= time)
                                            {
                                                return alternate;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    }
                }


                // Null when no file had a frame for the channel, or when the frame type is neither
                // video nor sound.
                return alternate;
            }
        }

        /// <summary>
        /// Orders every per-drive list and every per-part list by header MinDateTime. Files without
        /// a header or without a MinDateTime sort last, because they are treated as
        /// DateTime.MaxValue. Call it after adding files, before the ordered scans.
        /// </summary>
        public void SortDbFiles()
        {
            lock (this.syncRoot)
            {
                foreach (KeyValuePair<Guid, List<ArchiveFileBase>> pair in this.fileListsByDrive)
                {
                    pair.Value.Sort(ArchiveManager2.CompareByMinDate);
                }

                foreach (List<ArchiveFileBase> pair in this.filesByPart.Values)
                {
                    pair.Sort(ArchiveManager2.CompareByMinDate);
                }
            }
        }

        /// <summary>
        /// Copies the drive's files in dictionary order, not in the sorted order. Throws for an
        /// unregistered drive.
        /// </summary>
        public List<ArchiveFileBase> GetDbFiles(Guid driveId)
        {
            lock (this.syncRoot)
            {
                return new List<ArchiveFileBase>(this.filesByDrive[driveId].Values);
            }
        }

        /// <summary>
        /// Searches every registered drive for the file id and returns the first non-null match, or
        /// null.
        /// </summary>
        public ArchiveFileBase FindDbFile(Guid fileId)
        {
            lock (this.syncRoot)
            {
                foreach (Dictionary<Guid, ArchiveFileBase> files in this.filesByDrive.Values)
                {
                    if (files.TryGetValue(fileId, out ArchiveFileBase f) && f != null)
                    {
                        return f;
                    }
                }

                return null;
            }
        }

        // === Private Interface ================

        private long GetDbFileLength(ArchiveLogicDrivePart part)
        {
            // Sums the lengths of the files in the part's volume database folder whose name
            // matches the part's database name. An unknown volume, a missing folder or an error
            // gives 0 or a partial sum.
            var result = 0L;
            try
            {
                foreach (KeyValuePair<Guid, ArchiveVolume> item in this.logicDrives)
                {
                    ArchiveVolume logicDriveConfig = item.Value;
                    Guid id = item.Key;
                    ArchiveLogicDriveConfig config = logicDriveConfig.LogicDriveConfig;

                    // Only the volume that owns the part is examined; the rest of the loop does
                    // nothing.
                    if (id == part.LogicDriveId)
                    {
                        var directory = Path.Combine(
                            config.ArchiveBaseDirectory,
                            ArchiveFileManager.DatabaseFolder);

                        if (Directory.Exists(directory))
                        {
                            foreach (var file in Directory.GetFiles(directory))
                            {
                                try
                                {
                                    var filename = Path.GetFileNameWithoutExtension(file);
                                    if (filename != null)
                                    {
                                        // Ищем файл по id
                                        var compareFile = ArchiveTable.GetDbFilePath(
                                            directory,
                                            part.Id,
                                            "ext");
                                        // Only the base name of the path ArchiveTable builds is
                                        // compared. Every file sharing it, whatever its extension,
                                        // adds to the sum.
                                        compareFile = Path.GetFileNameWithoutExtension(compareFile);

                                        // The comparison ignores case, matching file names written
                                        // with different letter case.
                                        if (string.Equals(filename, compareFile, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            var info = new FileInfo(file);
                                            result += info.Length;
                                        }
                                    }
                                }
                                catch (Exception exc)
                                {
                                    ArchiveCommon.LogManager.LogError(
                                        exc,
                                        "Error when querying the database file size 1.");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ArchiveCommon.LogManager.LogError(
                    exception,
                    "Error when requesting the size of the database file 2.");
            }

            return result;
        }

        /// <summary>
        /// A part counts as enabled only when it is a new-archive list entry on a sealed volume.
        /// The indexer cannot miss, because parts are built from logicDrives.
        /// </summary>
        private bool IsEnabledNewPart(ArchiveLogicDrivePart part) =>
            (part.IsNewArchive
            &&
            this.logicDrives[part.LogicDriveId].IsSealed());

        // === Service Interface ================

        private static int CompareByMinDate(ArchiveFileBase first, ArchiveFileBase second) =>
            (first.Header?.MinDateTime ?? DateTime.MaxValue).CompareTo(
                second.Header?.MinDateTime ?? DateTime.MaxValue);

        #endregion Methods
    }
}
