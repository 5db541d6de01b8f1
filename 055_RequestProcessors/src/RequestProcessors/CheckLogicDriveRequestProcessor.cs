/*
 * Answers a client's request to add, edit or delete an archive logical drive. It checks the target
 * folder on a local drive and, where allowed, writes a new ArchiveLogicDrive.xml there.
 * _Initialize stores the request and starts a worker thread. The worker runs the checks and
 * enqueues a CheckLogicDriveAnswer into _Data, plus keep-alive events while a deletion runs; the
 * streaming base class reads _Data through queueReader. After each answer the worker sets
 * m_IsChecked, and _WorkDone reports completion only when that flag is set and the queue is empty.
 */
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Util;
using ServerCore;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using DirectoryHelper = ServerCore.DirectoryHelper;
using AppPaths = ServerCore.AppPaths;
using KeepAliveEvent = Gardalor.ClientServer.KeepAliveEvent;
using Result = Gardalor.ClientServer.CheckLogicDriveRequest.CheckLogicDriveAnswerResult;

namespace RequestProcessors
{
    /// <summary>
    /// NeedConfig is false, so the server configuration may be missing; _CheckLogicDrive handles a
    /// null configuration itself by answering error.
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = true, CanExecuteWhenIncorrectState = true)]
    class CheckLogicDriveRequestProcessor : StreamedRequestProcessor<CheckLogicDriveRequest, Object>
    {
        public override string ToString() => "CheckLogicDriveRequestProcessor";
        private readonly DriveEnumerator client;

        private readonly IAuthorizator authorizator;

        /// <summary>
        /// All outgoing objects pass through this queue: answers come from the worker thread, and
        /// keep-alives come from the task in _DeleteArchiveRecords.
        /// </summary>
        private DataQueue<Object> _Data;

        /// <summary>
        /// Written on the worker thread and read by _WorkDone on the sending side, hence volatile.
        /// </summary>
        private volatile bool m_IsChecked;

        /// <summary>
        /// Set in _Initialize before the worker starts, so the worker always sees the request.
        /// </summary>
        private CheckLogicDriveRequest _CheckLogicDriveRequest;

        public CheckLogicDriveRequestProcessor(RequestContext client, IAuthorizator authorizator)
        {
            this.client = client.GetDriveEnumerator();
            this.authorizator = authorizator;

            _Data = new DataQueue<object>(512, false, false);
            // Hands the queue to the base class, which streams whatever the worker enqueues.
            queueReader = _Data;

            MaxSentObjects = 5;
        }

        protected override void _Initialize(CheckLogicDriveRequest request)
        {
            _CheckLogicDriveRequest = request;

            // Runs the check off the request thread, so _Initialize returns at once and the answer
            // arrives later through _Data.
            ThreadWrapper.Run(_WorkFunc, "CheckLogicDriveRequestProcesor thread");

        }

        /// <summary>
        /// Worker entry point; any exception that escapes the check still produces an error answer,
        /// so the client is never left waiting.
        /// </summary>
        private void _WorkFunc(ThreadArgs ta)
        {
            try
            {
                _CheckLogicDrive();
            }
            catch (Exception e)
            {
                LoggerFactory.LogError(e, "CheckLogicDriveRequestProcesor WorkFunc");
                _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.error));
                // Set after the enqueue, so _WorkDone cannot see the flag while the answer is
                // still missing from the queue.
                m_IsChecked = true;
            }
        }

        /// <summary>
        /// Decides the answer in stages: duplicate drive name, drive presence, the existing
        /// logical-drive file and the request type, then creation. Each terminal case enqueues one
        /// answer, sets m_IsChecked and returns.
        /// </summary>
        private void _CheckLogicDrive()
        {
            var config = ServerCoreAccessor.GetLastConfigCopy();
            // With no server configuration every check is skipped, and the method falls through to
            // the final error answer.
            if (config != null)
            {
                var log = LoggerFactory.CreateChannel("ArchiveActions");
                log.Info($"We start checking the disk {_CheckLogicDriveRequest.drive.DriveName} On the ability to add / delete the archive (DIVEID = {_CheckLogicDriveRequest.drive.DriveId}, DriveStatus = {_CheckLogicDriveRequest.drive.DriveStatus})");
                
                try
                {
                    // A drive name already listed in the configuration is refused before any disk
                    // access. Errors while scanning the list are only logged, and checking goes
                    // on.
                    foreach (var v in config.archiveDrivesList)
                    {
                        if (v.DriveName == _CheckLogicDriveRequest.drive.DriveName)
                        {
                            log.Info(Result.dublicateDrive + " Id of DublicateDrive = " + v.DriveId.ToString());
                            _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.dublicateDrive));
                            m_IsChecked = true;
                            return;
                        }
                    }

                }
                catch (Exception e)
                {

                    LoggerFactory.CreateChannel("ArchiveActions").Exception(e, "sdfifddodfo");
                    LoggerFactory.LogError(e, "sdfifddodfo");
                }
                // The target counts as connected only if some ready local drive has the same root
                // as the requested path.
                var isConnectedDrive = false;
                try
                {

                    var driveInfo = client.GetDriveInfo();
                    var DriveternalInfo = new DirectoryInfo(Path.Combine(_CheckLogicDriveRequest.drive.DriveName, _CheckLogicDriveRequest.drive.Path));
                    foreach (var d in driveInfo)
                    {
                        // Only drives that pass the readiness check within the 60000 timeout are
                        // compared. Roots are compared upper-cased, so "d:\" matches "D:\" for a
                        // request with DriveName "D:\" and Path "Archive".
                        if (DriveReadiness.NoTimeOut(d, 60000))
                        if (d.RootDirectory.ToString().ToUpper() == client.PrepareDirectoryPath(DriveternalInfo.FullName).RootDirectory.ToString().ToUpper())
                        {
                            isConnectedDrive = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    LoggerFactory.CreateChannel("ArchiveActions").Exception(e, "dfsdofododf");
                    LoggerFactory.LogError(e, "dfsdofododf");
                }
                if (!isConnectedDrive)
                {
                    log.Info("0" + Result.badDriveStatusType);
                    _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.badDriveStatusType));
                    m_IsChecked = true;
                    return;
                }
                // The logical-drive description lives inside the requested folder itself, so an
                // existing folder carries its own identity.
                var configPath = Path.Combine(_CheckLogicDriveRequest.drive.DriveName, _CheckLogicDriveRequest.drive.Path, "ArchiveLogicDrive.xml");
                var pathConfig = AppPaths.GetArchiveConfigPath();
                ArchiveConfig archiveConfig = null;
                // archiveConfig stays null when no archive configuration file exists. Later
                // branches treat that as belonging to no archive.
                if (FileSystemHelper.FileExists(pathConfig))
                {
                    archiveConfig = ArchiveConfig.Deserialize(pathConfig, pathConfig);
                }
                var mustCreate = false;
                if (FileSystemHelper.FileExists(configPath))
                {
                    var alc = ArchiveLogicDriveConfig.Deserialize(configPath, configPath);
                    if (alc != null)
                    {
                        // True when the drive id stored in the folder's file is already registered
                        // in the server configuration.
                        var isHaveNeedLogic = false;
                        try
                        {
                            foreach (var d in config.archiveDrivesList)
                            {
                                if (d.DriveId != Guid.Empty && d.DriveId == alc.ArchiveLogicDriveId)
                                {
                                    isHaveNeedLogic = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            LoggerFactory.LogError(e, "sdfifddodfo");
                        }
                        // A registered drive may only be deleted; adding or editing it again is
                        // refused as alreadyExist.
                        if (isHaveNeedLogic && _CheckLogicDriveRequest.checkLogicDriveRequestType != CheckLogicDriveRequest.CheckLogicDriveRequestType.deleteArchiveLogikDrive)
                        {
                            log.Info("1 "+ Result.alreadyExist);
                            _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.alreadyExist));
                            m_IsChecked = true;
                            return;
                        }
                        // For add, an existing file is reused only if it belongs to the current
                        // archive, and the answer carries its existing drive id rather than a new
                        // one.
                        if (_CheckLogicDriveRequest.checkLogicDriveRequestType == CheckLogicDriveRequest.CheckLogicDriveRequestType.addArchiveLogikDrive)
                        {
                            if (archiveConfig == null || archiveConfig.ArchiveId != alc.ArchiveId)
                            {
                                log.Info("2 "+ Result.belongsToOtherArchive);
                                _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.belongsToOtherArchive));
                                m_IsChecked = true;
                                return;
                            }
                            else
                            {
                                log.Info("3 " + Result.canCreate);
                                _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.canCreate, alc.ArchiveLogicDriveId));
                                m_IsChecked = true;
                                return;
                            }
                        }
                        else if (_CheckLogicDriveRequest.checkLogicDriveRequestType == CheckLogicDriveRequest.CheckLogicDriveRequestType.editArchiveLogikDrive)
                        {
                            // For edit, a file stamped with another archive id is rewritten to the
                            // current archive before answering canCreate.
                            if (archiveConfig != null && archiveConfig.ArchiveId != alc.ArchiveId && alc.ArchiveId != Guid.Empty)
                            {
                                alc.ArchiveId = archiveConfig.ArchiveId;
                                alc.Serialize();
                            }
                            log.Info("4 "+ Result.canCreate);
                            _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.canCreate, alc.ArchiveLogicDriveId));
                            m_IsChecked = true;
                            return;
                        }
                        else if (_CheckLogicDriveRequest.checkLogicDriveRequestType == CheckLogicDriveRequest.CheckLogicDriveRequestType.deleteArchiveLogikDrive)
                        {
                            // For delete, the whole folder is removed. If the description file
                            // survives, the answer is error; otherwise the code goes on to
                            // recreate a fresh logical drive in the same place.
                            try
                            {
                                _DeleteArchiveRecords();
                            }
                            catch (Exception e)
                            {
                                LoggerFactory.LogError(e, "sdososssdgdosdo");
                            }
                            if (FileSystemHelper.FileExists(configPath))
                            {
                                log.Info("5 " + Result.error);
                                _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.error));
                                m_IsChecked = true;
                                return;
                            }
                            else
                            {
                                mustCreate = true;

                            }
                        }


                    }
                    else
                    {
                        // The file exists but could not be read (alc is null). Add and edit are
                        // refused, while delete wipes the folder and recreates it.
                        if (_CheckLogicDriveRequest.checkLogicDriveRequestType == CheckLogicDriveRequest.CheckLogicDriveRequestType.addArchiveLogikDrive)
                        {
                            log.Info("6 "+ Result.configNotDeserialize);
                            _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.configNotDeserialize));
                            m_IsChecked = true;
                            return;
                        }
                        else if (_CheckLogicDriveRequest.checkLogicDriveRequestType == CheckLogicDriveRequest.CheckLogicDriveRequestType.editArchiveLogikDrive)
                        {
                            log.Info("7 " + Result.error);
                            _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.error));
                            m_IsChecked = true;
                            return;
                        }
                        else if (_CheckLogicDriveRequest.checkLogicDriveRequestType == CheckLogicDriveRequest.CheckLogicDriveRequestType.deleteArchiveLogikDrive)
                        {
                            try
                            {
                                _DeleteArchiveRecords();
                            }
                            catch (Exception e)
                            {
                                LoggerFactory.LogError(e, "sdososssdgdfddfdfosdo");
                            }
                            if (FileSystemHelper.FileExists(configPath))
                            {
                                log.Info("8 "+ Result.error);
                                _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.error));
                                m_IsChecked = true;
                                return;
                            }
                            else
                            {
                                mustCreate = true;

                            }
                        }
                    }
                }
                else
                {
                    // No description file in the folder means a new logical drive is created,
                    // whatever the request type.
                    mustCreate = true;

                }

                if (mustCreate)
                {
                    log.Info("Create a new logical disk");
                    Thread.Sleep(1000);
                    // The folder must exist before the new description file is written into it.
                    if(!Directory.Exists(Path.Combine(_CheckLogicDriveRequest.drive.DriveName, _CheckLogicDriveRequest.drive.Path)))
                        Directory.CreateDirectory(Path.Combine(_CheckLogicDriveRequest.drive.DriveName, _CheckLogicDriveRequest.drive.Path));
                    // The drives are scanned again, and the file is written only on a ready drive
                    // whose root matches the target. If none matches, control falls through to the
                    // final error answer.
                    var driveInfo = client.GetDriveInfo();
                    var DriveternalInfo = new DirectoryInfo(Path.Combine(_CheckLogicDriveRequest.drive.DriveName, _CheckLogicDriveRequest.drive.Path));
                    foreach (var d in driveInfo)
                    {
                        if (DriveReadiness.NoTimeOut(d, 60000))
                        if (d.RootDirectory.ToString().ToUpper() == client.PrepareDirectoryPath(DriveternalInfo.FullName).RootDirectory.ToString().ToUpper())
                        {
                            // The new description gets a fresh drive id and the current archive's
                            // id, or Guid.Empty when no archive configuration was found. The
                            // answer returns the new id to the client.
                            var newALC = new ArchiveLogicDriveConfig(configPath)
                            {
                                ArchiveId = archiveConfig == null ? Guid.Empty : archiveConfig.ArchiveId,
                                ArchiveLogicDriveId = Guid.NewGuid(),
                                IsTemporalArchive = AnalyticsFeatureSwitch.IsTemporalArchive(),
                                RingId = Guid.Parse("56D63197-2F88-4ce0-8CB3-C18310A11BCB"),
                                ArchiveBaseDirectory = Path.Combine(_CheckLogicDriveRequest.drive.DriveName, _CheckLogicDriveRequest.drive.Path),
                                IsUseFirebird = true


                            };

                            newALC.Serialize();
                            log.Info("Successfully created a new logical disk");
                            _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.canCreate, newALC.ArchiveLogicDriveId));
                            m_IsChecked = true;
                            return;
                        }
                    }
                }

            }
            // Reached when the configuration is null, when creation found no matching ready drive,
            // or when an existing readable file met a request type none of the branches handle.
            LoggerFactory.CreateChannel("ArchiveActions").Info("99 " + Result.error);
            _Data.Enqueue(new CheckLogicDriveRequest.CheckLogicDriveAnswer(_CheckLogicDriveRequest.checkLogicDriveRequestType, Result.error));
            m_IsChecked = true;
            return;

        }
        /// <summary>
        /// Deletes the logical drive's folder while a background task enqueues a KeepAliveEvent
        /// every 5 seconds, so the stream keeps sending during a long deletion. For example, a
        /// 12-second deletion yields keep-alives at about 5 and 10 seconds.
        /// </summary>
        private void _DeleteArchiveRecords()
        {
            var keepAliveRunner = new {
                done = new ManualResetEventSlim(false)
            };
            var ct = new Task(() =>
            {
                // Wait returns false on each 5-second timeout, which produces a keep-alive. Once
                // done is set, Wait returns true and the loop ends.
                while (!keepAliveRunner.done.Wait(5000))
                    _Data.Enqueue(new KeepAliveEvent());
            }, TaskCreationOptions.LongRunning);
            ct.Start();
            DirectoryHelper.TryDeleteDirectoryWithFiles(Path.Combine(_CheckLogicDriveRequest.drive.DriveName, _CheckLogicDriveRequest.drive.Path));
            // Stops the keep-alive loop, then joins the task so no keep-alive is enqueued after
            // this method returns.
            keepAliveRunner.done.Set();
            ct.Wait();
        }

        /// <summary>
        /// Intentionally empty: all outgoing data is produced by the worker thread through _Data.
        /// </summary>
        protected override void _PrepareDataForSending(CheckLogicDriveRequest request)
        {

        }

        /// <summary>
        /// Completion requires both an empty queue and a finished check, so the answer and any
        /// keep-alives are all sent before the stream ends.
        /// </summary>
        protected override bool _WorkDone
        {
            get
            {
                try
                {
                    if (_Data.Count > 0)
                        return false;
                    if (m_IsChecked)
                        return true;
                    return false;
                }
                catch (Exception e)
                {
                    // If _Data has already been released, reading Count throws; the catch logs it
                    // and reports the work as done.
                    LoggerFactory.LogError(e, "");
                    return true;
                }
            }
        }

        protected override void _Release()
        {
            _Data = null;
        }

        /// <summary>
        /// Returns null to allow the request. Users who may configure pass at once; anyone else
        /// must authenticate as super user, and a failure triggers the anti-flood check and returns
        /// a not-allowed error.
        /// </summary>
        protected override Exception _ValidateRequestSafe(CheckLogicDriveRequest request)
        {
            if (authorizator.CanConfigure(AuthInfo)) return null;

            if (authorizator.AuthenticateSuperUser(AuthInfo) == false)
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                return new ServerRequestErrorException(ErrorMessages.ErrorMessages.GetNotAllowedText());
            }

            return null;
        }
    }
}
