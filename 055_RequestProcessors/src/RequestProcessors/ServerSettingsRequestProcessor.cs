/*
 * Sends the server's settings to a client that may configure the server or authenticates as the
 * super user, after re-checking the status of every archive drive in those settings. The check
 * reads the archive config file and, for each drive, the ArchiveLogicDrive.xml found under the
 * drive's name and path. Two lists, of accepted drive ids and accepted drive names, are shared
 * across the loop, so a drive processed earlier can mark a later duplicate as non-standard or
 * non-consistent. Drives that do not pass the file check are then tested for presence among the
 * system's ready drives and compared with the archive config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using ServerCore;

using AppPaths = ServerCore.AppPaths;
namespace RequestProcessors
{
    /// <summary>
    /// Процессор потокового запроса ServerSettingsRequest.
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false,
        NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    internal class ServerSettingsRequestProcessor : StreamedRequestProcessor<ServerSettingsRequest, ServerSettings>
    {
        private readonly DriveEnumerator driveEnumerator;
        private readonly IAuthorizator auth;
        private readonly ApiClientFactory controller;

        private DataQueue<ServerSettings> queue = new DataQueue<ServerSettings>(1, false, false);
        private Boolean workDone;

        public ServerSettingsRequestProcessor(IAuthorizator auth,
                ApiClientFactory controller, RequestContext platformServicesProvider)
        {
            this.auth = auth;
            this.controller = controller;
            driveEnumerator = platformServicesProvider.GetDriveEnumerator();

            queueReader = queue;
            MaxSentObjects = 1;
        }

        protected override Boolean _WorkDone
        {
            get { return workDone; }
        }

        /// <summary>
        /// Возвращает строку с именем.
        /// </summary>
        public override String ToString()
        {
            return "ServerSettingsRequestProcessor";
        }

        protected override void _Initialize(ServerSettingsRequest request)
        {
            // Ничего не делаем.
        }

        /// <summary>
        /// The status check runs first so that the drive statuses are written into the settings
        /// objects before the settings are queued; the queued settings come from a second
        /// GetSettings call.
        /// </summary>
        protected override void _PrepareDataForSending(ServerSettingsRequest request)
        {
            CompareExistingDrivesWithArchiveForAttachedDrives();
            queue.Enqueue(controller.GetSettings());
            workDone = true;
        }

        protected override void _Release()
        {
            queue = null;
        }

        /// <summary>
        /// CanConfigure is tried first and AuthenticateSuperUser only when it fails; a rejected
        /// request triggers the anti-flood check and returns an access-denied exception named after
        /// this processor's type.
        /// </summary>
        protected override Exception _ValidateRequestSafe(ServerSettingsRequest request)
        {
            if (auth.CanConfigure(request.AuthInfo) || auth.AuthenticateSuperUser(request.AuthInfo))
            {
                return null;
            }
            CheckAntiFloodWhenIncorrectLoginOrPassword();
            return new ServerAccessDeniedException(GetType().Name);
        }

        /// <summary>
        /// Дискам, которые вместе со сменными носителями не были подключены за обозримый промежуток времени, ставим статус что они
        /// подключены, поскольку даже на дисках, которые не доступны - статус выставлялся не верный.
        /// Мы проверяем, актуален ли старый статус, сравнивая его с архивом.
        /// </summary>
        private void CompareExistingDrivesWithArchiveForAttachedDrives()
        {
            // Without the archive config file nothing is compared and all drive statuses stay as
            // they are.
            String filePath = AppPaths.GetArchiveConfigPath();
            if (!FileSystemHelper.FileExists(filePath)) return;
            ArchiveConfig config = ArchiveConfig.Deserialize(filePath, filePath);

            ServerSettings settings = controller.GetSettings();

            // Both lists start empty and grow as drives are accepted, so the result depends on the
            // order of archiveDrivesList.
            List<Guid> correctDrivesId = new List<Guid>();
            List<String> correctDrivesAdressingNames = new List<String>();
            foreach (ArchiveDriveSettings driveSettings in settings.archiveDrivesList)
            {
                CompareDriveStatus(driveSettings, config, correctDrivesAdressingNames, correctDrivesId);
            }
        }

        /// <summary>
        /// Decides one drive's status: an id or name already accepted marks a duplicate; otherwise
        /// the drive's own logic-drive file decides whether it is accepted, and if not,
        /// ResolveDriveStatusDuringLogicalDrivesComparison classifies it.
        /// </summary>
        private void CompareDriveStatus(ArchiveDriveSettings driveSettings, ArchiveConfig config,
            List<String> correctDrivesAdressingNames, List<Guid> correctDrivesId)
        {
            if (correctDrivesId.Contains(driveSettings.DriveId))
            {
                driveSettings.DriveStatus = ArchiveDriveStatus.NonStandartDrive;
                return;
            }

            if (correctDrivesAdressingNames.Contains(driveSettings.DriveName))
            {
                driveSettings.DriveStatus = ArchiveDriveStatus.NonConsistentDrive;
                return;
            }

            try
            {
                Boolean isValidRootPathOfLogicDrive = false;
                try
                {
                    // For DriveName "D:\" and Path "Archive" this gives
                    // "D:\Archive\ArchiveLogicDrive.xml".
                    String logicDriveConfigPath = Path.Combine(driveSettings.DriveName, driveSettings.Path,
                        "ArchiveLogicDrive.xml");
                    if (FileSystemHelper.FileExists(logicDriveConfigPath))
                    {
                        ArchiveLogicDriveConfig logicDriveConfig = ArchiveLogicDriveConfig.Deserialize(logicDriveConfigPath,
                            logicDriveConfigPath);
                        // An unreadable file or an empty logic-drive id leaves the drive
                        // unaccepted here.
                        if (logicDriveConfig != null && logicDriveConfig.ArchiveLogicDriveId != Guid.Empty)
                        {
                            if (correctDrivesId.Contains(logicDriveConfig.ArchiveLogicDriveId))
                            {
                                driveSettings.DriveStatus = ArchiveDriveStatus.NonStandartDrive;
                                return;
                            }
                            // && binds tighter than ||, so the drive is accepted when the file's
                            // archive id matches the archive config's, or when the drive has no id
                            // and the file marks a temporal archive.
                            isValidRootPathOfLogicDrive = logicDriveConfig.ArchiveId == config.ArchiveId
                                                          || driveSettings.DriveId == Guid.Empty && logicDriveConfig.IsTemporalArchive;
                        }
                    }
                }
                catch (Exception) { /* NOP */ }

                if (isValidRootPathOfLogicDrive)
                {
                    AddCorrectDrive(driveSettings, correctDrivesId, correctDrivesAdressingNames);
                }
                else
                {
                    ResolveDriveStatusDuringLogicalDrivesComparison(driveSettings, config, correctDrivesAdressingNames);
                }
            }
            catch (Exception) { /* NOP */ }
        }

        /// <summary>
        /// Marks the drive Unchecked and claims its name; an empty id is not recorded, so several
        /// drives without an id collide only by name.
        /// </summary>
        private static void AddCorrectDrive(ArchiveDriveSettings driveSettings, List<Guid> correctDrivesId, List<String> correctDrivesAdressingNames)
        {
            driveSettings.DriveStatus = ArchiveDriveStatus.Unchecked;
            if (driveSettings.DriveId != Guid.Empty) correctDrivesId.Add(driveSettings.DriveId);
            correctDrivesAdressingNames.Add(driveSettings.DriveName);
        }

        /// <summary>
        /// Classifies a drive that was not accepted: absent or not-ready drive, already claimed
        /// name, missing or unreadable logic-drive file, then id and archive mismatches. When every
        /// check passes, the status is left as it was, and the drive is never added to the accepted
        /// lists.
        /// </summary>
        private void ResolveDriveStatusDuringLogicalDrivesComparison(ArchiveDriveSettings driveSettings, ArchiveConfig config,
            ICollection<String> correctDrivesAdressingNames)
        {
            Boolean isPresentWithinSystem = false;
            try
            {
                IEnumerable<DriveInfo> availableDrives = driveEnumerator.GetAvailableDrives();
                DirectoryInfo logicDriveDirectoryInfo = new DirectoryInfo(Path.Combine(driveSettings.DriveName, driveSettings.Path));
                foreach (DriveInfo availableDrive in availableDrives)
                {
                    String currentDriveRoot = availableDrive.RootDirectory.ToString();
                    String logicDriveCurrentPath = driveEnumerator.GetDriveInfo(logicDriveDirectoryInfo.FullName).RootDirectory.ToString();
                    // The drive counts as present when a ready drive's root equals the root of the
                    // logic drive's full path, ignoring case. Example: "D:\Archive" resolves to
                    // root "D:\", matching an available "d:\".
                    isPresentWithinSystem = (DriveReadiness.IsReady(availableDrive, 60000) && String.Equals(currentDriveRoot,
                        logicDriveCurrentPath, StringComparison.CurrentCultureIgnoreCase));
                    if (isPresentWithinSystem) break;
                }
            }
            catch (Exception) { /* NOP */ }
            // An exception during the scan also leaves the flag false, so the drive is reported
            // unavailable.
            if (!isPresentWithinSystem)
            {
                driveSettings.DriveStatus = ArchiveDriveStatus.DriveUnavailable;
                return;
            }

            if (correctDrivesAdressingNames.Contains(driveSettings.DriveName))
            {
                driveSettings.DriveStatus = ArchiveDriveStatus.NonConsistentDrive;
                return;
            }

            String driveConfigPath = Path.Combine(driveSettings.DriveName, driveSettings.Path,
                "ArchiveLogicDrive.xml");

            if (!FileSystemHelper.FileExists(driveConfigPath))
            {
                driveSettings.DriveStatus = ArchiveDriveStatus.LogicDriveNotConfigured;
                return;
            }
            ArchiveLogicDriveConfig archiveConfig = ArchiveLogicDriveConfig.Deserialize(driveConfigPath, driveConfigPath);
            if (archiveConfig == null)
            {
                driveSettings.DriveStatus = ArchiveDriveStatus.ConfigIsMissing;
                return;
            }
            // A logic-drive file whose id differs from the drive's id, or whose archive id differs
            // from the archive config's, both yield AnotherArchive.
            if (driveSettings.DriveId != archiveConfig.ArchiveLogicDriveId)
            {
                driveSettings.DriveStatus = ArchiveDriveStatus.AnotherArchive;
                return;
            }

            if (archiveConfig.ArchiveId != config.ArchiveId)
            {
                driveSettings.DriveStatus = ArchiveDriveStatus.AnotherArchive;
            }
        }
    }
}
