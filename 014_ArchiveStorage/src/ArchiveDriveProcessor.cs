/*
 * Decides which configured logical drives can host the archive, loads the accepted ones into an
 * ArchiveManager, and migrates and logs related on-disk state. ProcessArchiveDrives walks two
 * lists of ArchiveDriveSettings. For each entry it finds or creates an ArchiveLogicDrive.xml and
 * sets DriveStatus. LoadArchiveFromDrives then hands only drives marked Normal with a non-empty id
 * to the manager and starts archiving. Both methods share the caller's workingLogicalDrivesIds and
 * workingDriveNames lists; ProcessArchiveDrives adds to them only an id and a drive name not
 * already present. MigrateOldArchiveConfig and SearchOldArchiveLogicDriveConfig read a Guid from
 * the first 16 bytes of older binary files and carry it into the current configuration.
 */
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using ArchiveCommon;
using LocalizedResources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ArchiveStorage
{
    /// <summary>
    /// Класс описывает действия, которые необходимо выполнить для работы с архивом
    /// </summary>
    public class ArchiveDriveProcessor
    {
        /// <summary>
        /// Смонтировать Archive из LogicDrive
        /// </summary>
        /// <param name="directoryProvider"> Провайдер работы с директориями (диски и т.д.) </param>
        /// <param name="workingLogicalDrives"> Список работающих логических дисков </param>
        /// <param name="nonworkingLogicalDrives"> Список неработающих логических дисков </param>
        /// <param name="workingLogicalDrivesIds"> Список Id смонтированных дисков </param>
        /// <param name="workingDriveNames"> Список буква дисков, которые были смонтированы </param>
        public static void ProcessArchiveDrives(ArchiveSettings directoryProvider, List<ArchiveDriveSettings> workingLogicalDrives, List<ArchiveDriveSettings> nonworkingLogicalDrives,
            List<Guid> workingLogicalDrivesIds, List<string> workingDriveNames,ArchiveConfig conf,Guid ringId)
        {
            // Working drives are handled first, so the ids and names they claim are already in the
            // shared lists when the nonworking drives are checked in the second loop.
            foreach (ArchiveDriveSettings driveSett in workingLogicalDrives)
            {
                try
                {
                    // Only entries with a known id are processed in this loop; an entry with an
                    // empty DriveId is passed over without any status change.
                    if (driveSett.DriveId != Guid.Empty)
                    {
                        LogManager.Trace("ArchiveActions").WriteSpecial($@"We start processing a logical disk: {driveSett.DriveName} (DriveId = {driveSett.DriveId}, DriveType = {driveSett.DriveType.ToString()}, DrivePath = {driveSett.Path}, MaxArchiveSize = {driveSett.MaxArchiveSize} Mb, MinFreeSpace = {driveSett.MinFreeSpace} Mb).");

                        // An id already registered, by an earlier entry or by the caller, marks
                        // this entry DublicateDriveId and skips the whole search, so two settings
                        // entries never mount the same logical drive.
                        if (workingLogicalDrivesIds.Contains(driveSett.DriveId))
                        {
                            LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveDublicateDriveId(), driveSett.DriveName, driveSett.DriveId));
                            driveSett.DriveStatus = ArchiveDriveStatus.DublicateDriveId;
                            continue;
                        }

                        // bFind turns true at the first candidate file whose logical drive id
                        // equals driveSett.DriveId and whose ArchiveId equals conf.ArchiveId; each
                        // later attempt runs only while it is still false.
                        bool bFind = false;

                        #region Find archive configuration file

                        // An exception anywhere in the search is logged and leaves bFind as it
                        // stood, so the entry still reaches the status diagnosis below instead of
                        // being dropped.
                        try
                        {
                            //Попытка загрузить конфигурацию из заявленного пути
                            string confFile = Path.Combine(driveSett.DriveName, driveSett.Path, "ArchiveLogicDrive.xml");
                            // The entry's own drive letter is tried only if no earlier drive has
                            // claimed it; if it is claimed, the search goes straight to the other
                            // drives.
                            if (!workingDriveNames.Contains(driveSett.DriveName))
                            {
                                if (FileHelper.FileExists(confFile))
                                {
                                    ArchiveLogicDriveConfig driveConfig = ArchiveLogicDriveConfig.Deserialize(confFile, confFile);
                                    // A null result from Deserialize or a file for a different
                                    // logical drive id rejects this candidate.
                                    if ((driveConfig != null) && (driveSett.DriveId == driveConfig.ArchiveLogicDriveId))
                                    {
                                       // A file with no archive id is bound to this archive:
                                       // conf.ArchiveId is written into it and saved before the
                                       // comparison, so the check that follows then passes.
                                       if(driveConfig.ArchiveId == Guid.Empty)
                                        {
                                            driveConfig.ArchiveId = conf.ArchiveId;
                                            driveConfig.Serialize();
                                        }
                                        // A file that already belongs to another archive is not
                                        // accepted, even though its logical drive id matches.
                                        if(driveConfig.ArchiveId == conf.ArchiveId)
                                        {
                                            LogManager.Trace("ArchiveActions").WriteSpecial($"Found a logical disk configuration file: {confFile}");
                                            bFind = true;
                                        }
                                    }                                        
                                }

                                //Попытка загрузить конфигурацию из папки по умолчанию
                                if (!bFind)
                                {
                                    // Second attempt: the default archive folder on the same
                                    // drive, used when the configured Path holds no matching file.
                                    confFile = Path.Combine(driveSett.DriveName, ArchivePaths.GetArchiveFolderName(), "ArchiveLogicDrive.xml");
                                    if (FileHelper.FileExists(confFile))
                                    {
                                        ArchiveLogicDriveConfig driveConfig = ArchiveLogicDriveConfig.Deserialize(confFile, confFile);
                                        if ((driveConfig != null) && (driveSett.DriveId == driveConfig.ArchiveLogicDriveId))
                                        {
                                            if (driveConfig.ArchiveId == Guid.Empty)
                                            {
                                                driveConfig.ArchiveId = conf.ArchiveId;
                                                driveConfig.Serialize();
                                            }
                                            if (driveConfig.ArchiveId == conf.ArchiveId)
                                            {
                                                LogManager.Trace("ArchiveActions").WriteSpecial($"Found a logical disk configuration file in the default folder: {confFile}");
                                                bFind = true;
                                                // The settings are repointed to the default folder
                                                // and the file's ArchiveBaseDirectory is rewritten
                                                // to match, so later reads built from DriveName and
                                                // Path open this same file.
                                                driveSett.Path = ArchivePaths.GetArchiveFolderName();
                                                driveConfig.ArchiveBaseDirectory = Path.Combine(driveSett.DriveName, ArchivePaths.GetArchiveFolderName());
                                                driveConfig.Serialize();
                                            }
                                        }
                                    }
                                }
                            }

                            // Попытка найти конфигурацию на другом диске
                            if (!bFind)
                            {
                                // Third attempt: every ready drive whose name is not yet claimed,
                                // first with the configured Path, then with the default folder,
                                // stopping at the first match.
                                var driveInfos = directoryProvider.GetDrives();
                                // A null drive list leaves bFind false, which sends the entry to
                                // the diagnosis below.
                                if(driveInfos != null)
                                foreach (DriveInfo drive in driveInfos)
                                {
                                    // Skipping claimed names keeps a drive that is already mounted
                                    // for another entry from being taken a second time.
                                    if (DriveHelper.IsDriveReady(drive, 60000) && !workingDriveNames.Contains(drive.Name))
                                    {
                                        if (!bFind)
                                        {
                                            // On each other drive the configured Path is tried
                                            // before the default folder.
                                            confFile = Path.Combine(drive.Name, driveSett.Path, "ArchiveLogicDrive.xml");
                                            if (FileHelper.FileExists(confFile))
                                            {
                                                ArchiveLogicDriveConfig driveConfig = ArchiveLogicDriveConfig.Deserialize(confFile, confFile);
                                                if ((driveConfig != null) && (driveSett.DriveId == driveConfig.ArchiveLogicDriveId))
                                                {
                                                    if (driveConfig.ArchiveId == Guid.Empty)
                                                    {
                                                        driveConfig.ArchiveId = conf.ArchiveId;
                                                        driveConfig.Serialize();
                                                    }
                                                    if (driveConfig.ArchiveId == conf.ArchiveId)
                                                    {
                                                        LogManager.Trace("ArchiveActions").WriteSpecial($"Found a logical disk configuration file on another disk: {confFile}");
                                                        bFind = true;
                                                        // The logical drive is found under another letter:
                                                        // the settings take the new drive name, and the base
                                                        // directory stored in the file follows it before the
                                                        // file is saved.
                                                        driveSett.DriveName = drive.Name;
                                                        driveConfig.ArchiveBaseDirectory = Path.Combine(drive.Name, driveSett.Path);
                                                        driveConfig.Serialize();
                                                        // This break leaves the drive scan, so no further
                                                        // drive is read once a match is found.
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // Tried on the same drive only when the configured Path
                                        // there gave no match.
                                        if (!bFind)
                                        {
                                            confFile = Path.Combine(drive.Name, ArchivePaths.GetArchiveFolderName(), "ArchiveLogicDrive.xml");
                                            if (FileHelper.FileExists(confFile))
                                            {
                                                ArchiveLogicDriveConfig driveConfig = ArchiveLogicDriveConfig.Deserialize(confFile, confFile);
                                                if ((driveConfig != null) && (driveSett.DriveId == driveConfig.ArchiveLogicDriveId))
                                                {
                                                    if (driveConfig.ArchiveId == Guid.Empty)
                                                    {
                                                        driveConfig.ArchiveId = conf.ArchiveId;
                                                        driveConfig.Serialize();
                                                    }
                                                    if (driveConfig.ArchiveId == conf.ArchiveId)
                                                    {
                                                        LogManager.Trace("ArchiveActions").WriteSpecial($"Found a logical disk configuration file on another disk in folder default: {confFile}");
                                                        bFind = true;
                                                        driveSett.DriveName = drive.Name;
                                                        // Both the drive name and the path change here,
                                                        // since the file was found in the default folder of
                                                        // a different drive.
                                                        driveSett.Path = ArchivePaths.GetArchiveFolderName();
                                                        driveConfig.ArchiveBaseDirectory = Path.Combine(drive.Name, ArchivePaths.GetArchiveFolderName());
                                                        driveConfig.Serialize();
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error(ex, "arfd;dffdeodfofdpp");
                        }

                        #endregion

                        // On success the entry's current id and drive name, possibly updated by
                        // the search, are claimed in the shared lists that later entries and the
                        // second loop consult.
                        if (bFind)
                        {
                            driveSett.DriveStatus = ArchiveDriveStatus.Normal;
                            workingLogicalDrivesIds.Add(driveSett.DriveId);
                            workingDriveNames.Add(driveSett.DriveName);
                        }
                        else
                        {
                            // проверяем, доступен ли диск, на котором расположена директория архива
                            bool directoryInDrive = false;
                            // The diagnosis below only picks a status that explains why no file
                            // was accepted; nothing in it makes the drive usable.
                            try
                            {
                                var driveInfos = directoryProvider.GetDrives();
                                var workDir = new DirectoryInfo(Path.Combine(driveSett.DriveName, driveSett.Path));


                                foreach (DriveInfo drive in driveInfos)
                                {
                                    // Roots are compared in upper case, so "c:\" and "C:\" count
                                    // as the same drive; directoryInDrive is true if any ready
                                    // drive holds the configured directory.
                                    if (DriveHelper.IsDriveReady(drive, 60000) && drive.RootDirectory.ToString().ToUpper() == directoryProvider.GetDriveInfo(workDir.FullName).RootDirectory.ToString().ToUpper())
                                    {
                                        directoryInDrive = true;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // If listing drives or resolving the directory throws,
                                // directoryInDrive stays false and the entry is reported as
                                // IOError.
                                LogManager.Error(ex, "");
                            }

                            // Status order: IOError when no ready drive holds the directory, then
                            // NoExist when its letter is already claimed, then checks of the file
                            // at the configured path.
                            if (!directoryInDrive)
                            {
                                LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveHddNotRespondingStatus(), driveSett.DriveName, driveSett.DriveId));

                                driveSett.DriveStatus = ArchiveDriveStatus.IOError;
                            }
                            else if(workingDriveNames.Contains(driveSett.DriveName))
                            {
                                LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveDriveNoExistStatus(), driveSett.DriveName, driveSett.DriveId));

                                driveSett.DriveStatus = ArchiveDriveStatus.NoExist;
                            }
                            else
                            {
                                // Only the configured path is read in this diagnosis; the default
                                // folder and the other drives were already searched above.
                                string confFile = Path.Combine(driveSett.DriveName, driveSett.Path, "ArchiveLogicDrive.xml");
                                if (FileHelper.FileExists(confFile))
                                {
                                    ArchiveLogicDriveConfig driveConfig = ArchiveLogicDriveConfig.Deserialize(confFile, confFile);

                                    if (driveConfig != null)
                                    {
                                        // A file for another logical drive id gives
                                        // NoEqualArchiveIdentificator, the same status as a file
                                        // that belongs to another archive.
                                        if (driveConfig.ArchiveLogicDriveId == driveSett.DriveId)
                                        {
                                            // An empty archive id is adopted and saved here as
                                            // well; if the ids then agree, this branch sets no
                                            // status and DriveStatus keeps its previous value.
                                            if(driveConfig.ArchiveId == Guid.Empty)
                                            {
                                                driveConfig.ArchiveId = conf.ArchiveId;
                                                driveConfig.Serialize();
                                            }

                                            if (driveConfig.ArchiveId != conf.ArchiveId)
                                            {
                                                LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveNoEqualArchiveIdentificatorStatus(), driveSett.DriveName, driveSett.DriveId));

                                                driveSett.DriveStatus = ArchiveDriveStatus.NoEqualArchiveIdentificator;
                                            }
                                        }
                                        else
                                        {
                                            LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveNoEqualArchiveIdentificatorStatus(), driveSett.DriveName, driveSett.DriveId));

                                            driveSett.DriveStatus = ArchiveDriveStatus.NoEqualArchiveIdentificator;
                                        }
                                    }
                                    else
                                    {
                                        LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveNoDeserializeStatus(), driveSett.DriveName, driveSett.DriveId));

                                        // A file that exists but cannot be read into a config
                                        // object gives NoDeserialize.
                                        driveSett.DriveStatus = ArchiveDriveStatus.NoDeserialize;
                                    }
                                }
                                else
                                {
                                    LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveNoSrtingLogicDriveStatus(), driveSett.DriveName, driveSett.DriveId));

                                    // No file at the configured path gives NoStartingLogicDrive.
                                    driveSett.DriveStatus = ArchiveDriveStatus.NoStartingLogicDrive;
                                }
                            }                                
                        }
                    }
                }

                catch (Exception err)
                {
                    // An exception outside the inner handlers goes to both the trace and the error
                    // log; the loop goes on with the next entry, and this entry keeps whatever
                    // status it had reached.
                    LogManager.Trace("ArchiveActions").WriteError(err, "arfdjsdsidsisi");
                    LogManager.Error(err, "arfdjsdsidsisi");
                }
            }

            // Nonworking drives are entries without an id; for each one an existing file is
            // adopted, an old drive.conf is migrated, or a new archive is created.
            foreach (ArchiveDriveSettings driveSett in nonworkingLogicalDrives)
            {
                try
                {
                    // Only entries with an empty DriveId are handled; an entry that already has an
                    // id is left untouched in this loop.
                    if (driveSett.DriveId == Guid.Empty)
                    {
                        LogManager.Trace("ArchiveActions").WriteSpecial($@"We start processing a logical disk: {driveSett.DriveName} (DriveId = {driveSett.DriveId}, DriveType = {driveSett.DriveType.ToString()}, DrivePath = {driveSett.Path}, MaxArchiveSize = {driveSett.MaxArchiveSize} Mb, MinFreeSpace = {driveSett.MinFreeSpace} Mb).");

                        bool bFind = false;

                        #region Find archive configuration file and create new config if could

                        try
                        {
                            // A drive letter already claimed by a working drive or an earlier
                            // entry gives NoExist, and nothing on the disk is read or written for
                            // this entry.
                            if (workingDriveNames.Contains(driveSett.DriveName))
                            {
                                LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveDriveNoExistStatus(), driveSett.DriveName, driveSett.DriveId));

                                driveSett.DriveStatus = ArchiveDriveStatus.NoExist;
                                continue;
                            }

                            string confFile = Path.Combine(driveSett.DriveName, driveSett.Path, "ArchiveLogicDrive.xml");
                            // needCreateNewConfig records whether the file was missing at the
                            // start; it keeps a file that already existed from being overwritten
                            // by the creation step below.
                            bool needCreateNewConfig = !FileHelper.FileExists(confFile);

                            if (needCreateNewConfig)
                            {
                                LogManager.Trace("ArchiveActions").WriteSpecial($"Not found logical disk configuration file {confFile}");

                                // Before a fresh archive is created, an older drive.conf in the
                                // same folder is converted; if that writes confFile, the creation
                                // step is skipped.
                                SearchOldArchiveLogicDriveConfig(confFile, driveSett, ringId);
                            }

                            if (needCreateNewConfig && !FileHelper.FileExists(confFile))
                            {
                                LogManager.Trace("ArchiveActions").WriteSpecial($"Not found logical disk configuration file {confFile} - Create a new archive on a logical disk.");

                                try
                                {
                                    // The thread pauses 250 ms before the drives are listed and
                                    // the folder is created.
                                    Thread.Sleep(250);

                                    // The folder is created only on a drive whose Name equals
                                    // DriveName exactly and only when that drive is ready; an
                                    // existing folder is left as it is.
                                    foreach (DriveInfo driveIn in directoryProvider.GetDrives())
                                    {
                                        if ((driveIn.Name == driveSett.DriveName) && !Directory.Exists(Path.Combine(driveSett.DriveName, driveSett.Path)))
                                        {
                                            LogManager.Trace("ArchiveActions").WriteSpecial($"Create an archive folder {Path.Combine(driveSett.DriveName, driveSett.Path)}");

                                            if (DriveHelper.IsDriveReady(driveIn, 60000))
                                            {
                                                Directory.CreateDirectory(Path.Combine(driveSett.DriveName, driveSett.Path));
                                            }
                                        }
                                    }

                                    // The drive list is read again after the folder may have been
                                    // created.
                                    var driveInfos = directoryProvider.GetDrives();
                                    var workDir = new DirectoryInfo(Path.Combine(driveSett.DriveName, driveSett.Path));
                                    // The new file is written once, on the first ready drive whose
                                    // root matches the directory's root; if none matches, no file
                                    // exists and the lookup below finds nothing.
                                    foreach (DriveInfo drive in driveInfos)
                                    {
                                        if (DriveHelper.IsDriveReady(drive, 60000) && (drive.RootDirectory.ToString().ToUpper() == directoryProvider.GetDriveInfo(workDir.FullName).RootDirectory.ToString().ToUpper()))
                                        {
                                            // A new logical drive id is generated, ArchiveId and
                                            // ringId come from the caller, and IsTemporalArchive
                                            // follows demo mode, which the takeover rule for
                                            // temporary archives below checks.
                                            var newConf = new ArchiveLogicDriveConfig(confFile)
                                            {
                                                ArchiveId = conf.ArchiveId,
                                                ArchiveLogicDriveId = Guid.NewGuid(),
                                                IsTemporalArchive = PathProvider.IsDemoMode(),
                                                RingId = ringId,
                                                ArchiveBaseDirectory = Path.Combine(driveSett.DriveName, driveSett.Path),
                                                IsUseFirebird = true,
                                            };

                                            newConf.Serialize();

                                            LogManager.Trace("ArchiveActions").WriteSpecial($"Successfully created an archive on a logical disk {Path.Combine(driveSett.DriveName, driveSett.Path)}");

                                            break;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure while creating the folder or the file is logged,
                                    // and the code still goes on to check whether a file exists.
                                    LogManager.Trace("ArchiveActions").WriteError(ex, "sddkdkfkdfdf659k");
                                    LogManager.Error(ex, "sddkdkfkdfdf659k");
                                }
                            }

                            // Reached both for a file that was there from the start and for one
                            // migrated or created above.
                            if (FileHelper.FileExists(confFile))
                            {
                                LogManager.Trace("ArchiveActions").WriteSpecial($"Logical disk configuration file {confFile} Found");

                                ArchiveLogicDriveConfig driveConfig = ArchiveLogicDriveConfig.Deserialize(confFile, confFile);
                                // A file that cannot be read or whose logical drive id is empty is
                                // only logged; bFind stays false and the diagnosis decides the
                                // status.
                                if ((driveConfig != null) && (driveConfig.ArchiveLogicDriveId != Guid.Empty))
                                {
                                    // The id read from the file is checked against the claimed
                                    // ids, so a file carrying an id that a working drive already
                                    // uses is rejected as DublicateDriveId.
                                    if (workingLogicalDrivesIds.Contains(driveConfig.ArchiveLogicDriveId))
                                    {
                                        LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveDublicateDriveId(), driveSett.DriveName, driveSett.DriveId));

                                        driveSett.DriveStatus = ArchiveDriveStatus.DublicateDriveId;
                                        continue;
                                    }

                                    // A file is accepted in three cases: its ArchiveId matches, it
                                    // is marked temporary, or the program runs in demo mode and
                                    // little data is stored. In each case the settings adopt the
                                    // file's logical drive id.
                                    if (driveConfig.ArchiveId == conf.ArchiveId)
                                    {
                                        LogManager.Trace("ArchiveActions").WriteSpecial($"Correct configuration file (ArchiveID = {driveConfig.ArchiveId})");

                                        bFind = true;

                                        driveSett.DriveId = driveConfig.ArchiveLogicDriveId;

                                        // For a matching archive the temporary flag is synced with
                                        // the current mode, and the file is rewritten only when
                                        // the flag actually changed.
                                        if (driveConfig.IsTemporalArchive != PathProvider.IsDemoMode())
                                        {
                                            driveConfig.IsTemporalArchive = PathProvider.IsDemoMode();
                                            driveConfig.Serialize();
                                        }
                                    }
                                    else if (driveConfig.IsTemporalArchive) // Меняем Id только для демо
                                    {
                                        // A temporary archive with another archive id is taken
                                        // over: its ArchiveId is replaced by conf.ArchiveId and
                                        // the file is saved.
                                        LogManager.Trace("ArchiveActions").WriteSpecial($"The configuration file is correct (temporary archive is detected) (ArchiveID = {driveConfig.ArchiveId})");

                                        bFind = true;

                                        driveSett.DriveId = driveConfig.ArchiveLogicDriveId;

                                        driveConfig.IsTemporalArchive = PathProvider.IsDemoMode();
                                        driveConfig.ArchiveId = conf.ArchiveId;
                                        driveConfig.Serialize();
                                    }
                                    else if (PathProvider.IsDemoMode())
                                    {
                                        // In demo mode a foreign archive is taken over only when
                                        // its files folder is missing or holds less than
                                        // 5368709120 bytes (5 GiB) by
                                        // DirectoryHelper.GetDirectorySize; for example 3 GiB of
                                        // data is taken over, 6 GiB is not.
                                        try
                                        {
                                            string dirPath = Path.Combine(driveSett.DriveName, driveSett.Path, ArchiveFileManager.FilesFolder);
                                            if (!Directory.Exists(dirPath) || DirectoryHelper.GetDirectorySize(dirPath, true) < 5368709120)
                                            {
                                                LogManager.Trace("ArchiveActions").WriteSpecial($"The configuration file is correct (in the demo version) (ArchiveID = {driveConfig.ArchiveId})");

                                                bFind = true;

                                                driveSett.DriveId = driveConfig.ArchiveLogicDriveId;

                                                driveConfig.IsTemporalArchive = PathProvider.IsDemoMode();
                                                driveConfig.ArchiveId = conf.ArchiveId;
                                                driveConfig.Serialize();
                                            }
                                        }
                                        catch (Exception err)
                                        {
                                            // A failure while measuring the folder is logged and
                                            // leaves bFind false.
                                            LogManager.Error(err, "siieoeep");
                                        }
                                    }
                                }
                                else
                                {
                                    LogManager.Trace("ArchiveActions").WriteSpecial($"Could not read the info from the configuration file {confFile}");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions in this region are logged, and the entry falls through to
                            // the diagnosis with bFind unchanged.
                            LogManager.Error(ex, "argtfghfdpp");
                        }

                        #endregion

                        // On success the id taken from the file and the drive name are claimed, so
                        // later entries with the same letter or id are refused.
                        if (bFind)
                        {
                            LogManager.Trace("ArchiveActions").WriteSpecial($"Successfully processed logical disk {driveSett.DriveName} (DriveId = {driveSett.DriveId})");

                            driveSett.DriveStatus = ArchiveDriveStatus.Normal;
                            workingLogicalDrivesIds.Add(driveSett.DriveId);
                            workingDriveNames.Add(driveSett.DriveName);
                        }
                        else
                        {
                            // проверяем, доступен ли диск, на котором расположена директория архива
                            bool directoryInDrive = false;
                            // Same reachability test as in the first loop: directoryInDrive
                            // becomes true when a ready drive's root, compared in upper case,
                            // equals the root of the configured directory.
                            try
                            {
                                var driveInfos = directoryProvider.GetDrives();
                                var workDir = new DirectoryInfo(Path.Combine(driveSett.DriveName, driveSett.Path));
                                
                                foreach (DriveInfo drive in driveInfos)
                                {
                                    if (DriveHelper.IsDriveReady(drive, 60000) && drive.RootDirectory.ToString().ToUpper() == directoryProvider.GetDriveInfo(workDir.FullName).RootDirectory.ToString().ToUpper())
                                    {
                                        directoryInDrive = true;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogManager.Error(ex, "");
                            }

                            if (!directoryInDrive)
                            {
                                LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveHddNotRespondingStatus(), driveSett.DriveName, driveSett.DriveId));

                                driveSett.DriveStatus = ArchiveDriveStatus.IOError;
                            }
                            else if (workingDriveNames.Contains(driveSett.DriveName))
                            {
                                LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveDriveNoExistStatus(), driveSett.DriveName, driveSett.DriveId));

                                driveSett.DriveStatus = ArchiveDriveStatus.NoExist;
                            }
                            else
                            {
                                // Only the configured path is read again here.
                                string confFile = Path.Combine(driveSett.DriveName, driveSett.Path, "ArchiveLogicDrive.xml");
                                if (FileHelper.FileExists(confFile))
                                {
                                    ArchiveLogicDriveConfig driveConfig = ArchiveLogicDriveConfig.Deserialize(confFile, confFile);
                                    if (driveConfig != null)
                                    {
                                        // driveSett.DriveId is still empty at this point, because
                                        // it is assigned only together with bFind; a file with a
                                        // non-empty logical drive id therefore gives
                                        // NoEqualArchiveIdentificator.
                                        if (driveConfig.ArchiveLogicDriveId == driveSett.DriveId)
                                        {
                                            if (driveConfig.ArchiveId == Guid.Empty)
                                            {
                                                driveConfig.ArchiveId = conf.ArchiveId;
                                                driveConfig.Serialize();
                                            }

                                            if (driveConfig.ArchiveId != conf.ArchiveId)
                                            {
                                                LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveNoEqualArchiveIdentificatorStatus(), driveSett.DriveName, driveSett.DriveId));

                                                driveSett.DriveStatus = ArchiveDriveStatus.NoEqualArchiveIdentificator;
                                            }
                                        }
                                        else
                                        {
                                            LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveNoEqualArchiveIdentificatorStatus(), driveSett.DriveName, driveSett.DriveId));

                                            driveSett.DriveStatus = ArchiveDriveStatus.NoEqualArchiveIdentificator;
                                        }
                                    }
                                    else
                                    {
                                        LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveNoDeserializeStatus(), driveSett.DriveName, driveSett.DriveId));

                                        driveSett.DriveStatus = ArchiveDriveStatus.NoDeserialize;
                                    }
                                }
                                else
                                {
                                    LogManager.Trace("ArchiveActions").WriteSpecial(string.Format(ArchiveMessages.LoadingArchiveLogicDriveNoSrtingLogicDriveStatus(), driveSett.DriveName, driveSett.DriveId));

                                    driveSett.DriveStatus = ArchiveDriveStatus.NoStartingLogicDrive;
                                }
                            }                                
                        }
                    }
                }
                catch (Exception err)
                {
                    // Unlike the first loop, errors here go only to the error log; the next entry
                    // is still processed.
                    LogManager.Error(err, "arfdjsdsidsisi");
                }
            }
        }

        /// <summary>
        /// Загружаем архив из уже существующих логических дисков
        /// </summary>
        /// <param name="arch"> Архив </param>
        /// <param name="workingLogicalDrives"> Список работающих логических дисков </param>
        /// <param name="nonworkingLogicalDrives"> Список неработающих логических дисков </param>
        /// <param name="workingLogicalDrivesIds"> Список Id смонтированных дисков </param>
        /// <param name="workingDriveNames"> Список буква дисков, которые были смонтированы </param>
        public static void LoadArchiveFromDrives(ArchiveManager arch, IItemSizeProvider sizeProvider, List<ArchiveDriveSettings> workingLogicalDrives, List<ArchiveDriveSettings> nonworkingLogicalDrives,
            List<Guid> workingLogicalDrivesIds, List<string> workingDriveNames, ArchiveConfig conf, Guid ringId)
        {
            LogManager.Trace("ArchiveActions").WriteSpecial("We start loading the archive from logical disks.");

            // duplicateDriveNames gathers the name of every working entry that was not loaded,
            // whatever the reason; it is not limited to duplicates.
            List<string> duplicateDriveNames = new List<string>();
            foreach (ArchiveDriveSettings driveSett in workingLogicalDrives)
            {
                bool needCreateDrive = true;
                // Only drives marked Normal that have an id are loaded. Every other drive, and any
                // drive whose file is missing or no longer matches its id, is collected for the
                // problem event.
                if (driveSett.DriveStatus == ArchiveDriveStatus.Normal && driveSett.DriveId != Guid.Empty)
                {
                    // The file is read again from the drive name and path that
                    // ProcessArchiveDrives may have updated, and it must still carry the entry's
                    // logical drive id.
                    string confFile = Path.Combine(driveSett.DriveName, driveSett.Path, "ArchiveLogicDrive.xml");
                    if (FileHelper.FileExists(confFile))
                    {
                        ArchiveLogicDriveConfig driveConfig = ArchiveLogicDriveConfig.Deserialize(confFile, confFile);

                        if ((driveConfig != null) && (driveConfig.ArchiveLogicDriveId == driveSett.DriveId))
                        {
                            // Sizes in the settings are in megabytes and are converted to bytes:
                            // 500 becomes 500 * 1024 * 1024 = 524288000. The L suffix makes the
                            // product long, so 4096 gives 4294967296 instead of overflowing 32-bit
                            // arithmetic.
                            arch.ProcessArchiveDisk(driveConfig, driveSett.MinFreeSpace * 1024L * 1024L, driveSett.MaxArchiveSize * 1024L * 1024L, false, driveSett.EnableDatabaseOnDrive, driveSett.DuplicateDrive);
                            needCreateDrive = false;
                        }
                        else
                            LogManager.Trace("ArchiveActions").WriteSpecial($"Perhaps the logic disk configuration file {confFile}, damaged or incorrect, the download of the archive on this lisma will not be produced.");
                    }
                    else
                        LogManager.Trace("ArchiveActions").WriteSpecial($"There is no logic disk configuration file {confFile}, Loading the archive for this lisma will not be made.");
                }
                else
                    LogManager.Trace("ArchiveActions").WriteSpecial($"Status disc {driveSett.DriveName} (DriveId = {driveSett.DriveId}, Status = {driveSett.DriveStatus.ToString()}) wrong, Loading the archive for this lisma will not be made.");

                // needCreateDrive stays true on every path except a completed ProcessArchiveDisk
                // call.
                if (needCreateDrive)
                    duplicateDriveNames.Add(driveSett.DriveName);
            }

            // One event is published listing all failed drive names; nothing is published when
            // every entry loaded.
            if (duplicateDriveNames.Count > 0)
            {
                ArchiveTimeSourceProvider.PublishEvent(CoreEvent.CreateSystemEvent(new DetectedProblemsWithFunctioningHddsEvent(duplicateDriveNames), new Gardalor.RealTimeFrameProviding.SystemInitiator(Gardalor.SystemInitiatorTypes.ArchiveModule), EventCategories.Error));
            }

            // Archiving is started with the whole working list, including entries that were not
            // loaded, and also when none of them loaded.
            arch.StartArchiving(conf, workingLogicalDrives, sizeProvider, 16777216L, false, false);
        }

        /// <summary>
        /// Ищем старые конфигурации архива лиса
        /// </summary>
        /// <remarks> Archive 3.5 и более старые </remarks>
        public static void MigrateOldArchiveConfig(ArchiveConfig ac)
        {
            #region Еще есть более старые конфигурации, где сохранялся я бы сказал неправильный идентификатор

            string archiveConfFilePath = ArchivePaths.GetOldConfigFilePath();
            Guid archId = Guid.Empty;
            // Any read error is logged and leaves archId empty.
            try
            {
                if (FileHelper.FileExists(archiveConfFilePath))
                {
                    LogManager.Trace("ArchiveActions").WriteSpecial($"Found the file of the old archive configuration {archiveConfFilePath} - Make an update");

                    // The first 16 bytes of the old file are read as a Guid; a shorter file makes
                    // MemoryStream.Read return fewer than 16, and archId stays empty.
                    byte[] datagram = new byte[16];
                    using (MemoryStream fs = new MemoryStream(FileHelper.ReadAllBytes(archiveConfFilePath)))
                    {
                        if (fs.Read(datagram, 0, 16) == 16)
                        {
                            archId = new Guid(datagram);
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex, "");
            }

            // The old file is deleted whether or not an id was read, so each old file is processed
            // at most once.
            FileHelper.DeleteFile(archiveConfFilePath);

            // Only a non-empty id changes the config: it becomes the archive id, and
            // DisableForOldVersion is set on the Firebird settings. ac is changed in memory only
            // and is not saved here.
            if (archId != Guid.Empty)
            {
                ac.ArchiveId = archId;
                ac.FirebirdConfig.DisableForOldVersion = true;
            }
            #endregion
        }

        /// <summary>
        /// Вывод в лог информации о доступном месте на дисках
        /// </summary>
        /// <param name="directoryProvider"> Провайдер работы с директориями (диски и т.д.) </param>
        public static void LogAvailableDrives(ArchiveSettings directoryProvider)
        {
            try
            {
                // выводим в лог доступное место после инициализации
                LogManager.Trace("ArchiveActions").WriteSpecial($"We start the output of information about the available location on logical disks.");

                // A single try wraps the loop, so an exception on one drive ends the listing for
                // the drives after it.
                foreach (DriveInfo driveInfo in directoryProvider.GetDrives())
                {
                    // Only ready drives are logged, since reading the size and format properties
                    // of a drive that is not ready can throw.
                    if (DriveHelper.IsDriveReady(driveInfo, 60000))
                    {
                        // Sizes are shown in whole megabytes by integer division: 1610612736 bytes
                        // / 1024 / 1024 = 1536 Mb, and any remainder under 1 Mb is dropped.
                        LogManager.Trace("ArchiveActions").WriteSpecial($"Discovered disc {driveInfo.Name}: RootDirectory={driveInfo.RootDirectory}, DriveFormat={driveInfo.DriveFormat}, DriveType={driveInfo.DriveType.ToString()}, VolumeLabel={driveInfo.VolumeLabel}, TotalSize={driveInfo.TotalSize / 1024 / 1024}Mb, TotalFreeSpace={driveInfo.TotalFreeSpace / 1024 / 1024}Mb, AvailableFreeSpace={driveInfo.AvailableFreeSpace / 1024 / 1024}Mb");
                    }
                }
            }
            catch (Exception err)
            {
                LogManager.Error(err, "archive init dffdfdikff");
            }
        }

        #region Support functions

        /// <summary>
        /// Поиск, обновление и создание конфигурации из других конфигураций для существующего решения
        /// </summary>
        /// <param name="confFile"> Новый формат конфигурационного файла </param>
        /// <param name="driveSett"> Настройки логического диска </param>
        private static void SearchOldArchiveLogicDriveConfig(string confFile, ArchiveDriveSettings driveSett, Guid ringId)
        {
            // The old drive.conf is looked for in the same folder where the new file belongs.
            string archiveDriveConfigOldFile = Path.Combine(driveSett.DriveName, driveSett.Path, "drive.conf");
            if (FileHelper.FileExists(archiveDriveConfigOldFile))
            {
                LogManager.Trace("ArchiveActions").WriteSpecial($"Found old logical disk configuration file {archiveDriveConfigOldFile}");

                // Открываем архив кустарным способом
                ArchiveLogicDriveConfig archiveLogicDriveConfig = null;

                try
                {
                    // Only the first 16 bytes are used; a shorter file leaves
                    // archiveLogicDriveConfig null, so nothing is written and drive.conf stays in
                    // place.
                    using (MemoryStream fs = new MemoryStream(FileHelper.ReadAllBytes(archiveDriveConfigOldFile)))
                    {
                        byte[] datagram = new byte[16];
                        if (fs.Read(datagram, 0, datagram.Length) == 16)
                        {
                            // The Guid from those bytes, the ringId and the folder path go to the
                            // constructor, and Firebird use is switched on as for newly created
                            // archives; the caller then reads the written file like any other.
                            archiveLogicDriveConfig = new ArchiveLogicDriveConfig(confFile, new Guid(datagram),
                                ringId, Path.Combine(driveSett.DriveName, driveSett.Path))
                            {
                                IsUseFirebird = true
                            };
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A read error is logged and, like a short file, leaves no new config to
                    // write.
                    LogManager.Error(ex, "");
                }

                // The new file is written first, and the old one is deleted only once the new file
                // exists. If Serialize fails, the old file stays for a later attempt.
                if (archiveLogicDriveConfig != null)
                {
                    archiveLogicDriveConfig.Serialize();
                    if (FileHelper.FileExists(confFile))
                        FileHelper.DeleteFile(archiveDriveConfigOldFile);
                }
            }
        }
        
        #endregion
    }
}
