/*
 * Receives a server update package in chunks, one chunk per request, and appends them to an
 * archive in a fixed temp folder. When the last chunk arrives, it unpacks the archive, checks that
 * it holds the updater executable and a "New" folder, and starts the updater with source, backup
 * and destination arguments. The watchdog session is disconnected at the start of every chunk and
 * reconnected on any failure; after a successful chunk it stays disconnected. Each accepted chunk
 * queues a ServerTransferComplete acknowledgement. After a successful launch, release kills the
 * listed processes other than the current one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Gardalor;
using Logging;
using ServerCore;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.Util;

using DirectoryHelper = ServerCore.DirectoryHelper;
using UpdaterConstants = AppServices.UpdaterConstants;
namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    class InstallUpdateRequestProcessor
        : StreamedRequestProcessor<InstallUpdateRequest, object>
    {
        private readonly RequestContext requestContext;
        private readonly EventLogger eventLogger;
        private readonly IAuthorizator authorizator;
        private readonly IResourceSession watchdog;
        private readonly UpdateSettings updateSettings;
        private readonly string updateFolder;
        private DataQueue<object> sendQueue;
        private bool updaterStarted;
        private string archivePath;
        private string updaterPath;
        private readonly Logger logger;


        public override string ToString()
        {
            return "InstallUpdateRequestProcessor";
        }

        /// <summary>
        /// Names of the processes that _Release kills; used only after the updater has been
        /// started.
        /// </summary>
        string[] GetProcessNamesToKill()
        {
            return new string[]
            {
                UpdaterConstants.sqreHj0Bjk,
                UpdaterConstants.pIAehjl13u,
                UpdaterConstants.F8Oe2bjdh3,
                UpdaterConstants.kbSe73KcdO,
                UpdaterConstants.Fd6e40nSjY,
                UpdaterConstants.LOtejU78jg,
                UpdaterConstants.cljeC5rXM4,
                UpdaterConstants.cR1etHdKr4,
                UpdaterConstants.jMMegVDX5I,
                UpdaterConstants.HqhesXy0lt,
                UpdaterConstants.YXmeXGbDcE,
                UpdaterConstants.tl4eMyQT93,
                UpdaterConstants.X7IeLJ6dHn,
                UpdaterConstants.hQ4eSc6EWH
            };
        }

        public InstallUpdateRequestProcessor(RequestContext context, EventLogger events, IAuthorizator auth, IResourceSession session)
        {
            logger = LoggerFactory.GetMainLogger();
            updateSettings = context.CreateUpdateSettings();
            // Up to 5 objects may be sent, from a queue holding up to 32.
            MaxSentObjects = 5;
            sendQueue = new DataQueue<object>(32, needFullDecode: false);
            queueReader = sendQueue;
            requestContext = context;
            eventLogger = events;
            authorizator = auth;
            watchdog = session;
            // Fixed folder under the temp path, so every chunk of one upload lands in the same
            // place and the first chunk can wipe earlier leftovers.
            updateFolder = Path.Combine(Path.GetTempPath(), UpdaterConstants.mCDeILqfZD);
        }

        protected override void _Initialize(InstallUpdateRequest request)
        {
            // Runs before any disk work. Every failure branch below restarts the watchdog, but a
            // successful intermediate chunk returns with it still stopped.
            StopWatchdog();
            try
            {
                archivePath = GetArchivePath();
                updaterPath = GetUpdaterPath();

                // False means the folder could not be reset or the chunk did not line up with the
                // file; the upload stops and no acknowledgement is queued.
                if (!SaveUpdatePacket(request))
                {
                    StartWatchdog();
                    return;
                }
                // Intermediate chunks are acknowledged right away; extraction waits for the last
                // one.
                if (!request.IsLastPacket)
                {
                    sendQueue.Enqueue(new ServerTransferComplete());
                    return;
                }

                logger.VeK570Na9GU("Save the archive with the update to the disk: " + archivePath);

                // Extraction errors are not checked here; they propagate to the catch below.
                ExtractArchive();
                if (!CheckUnpackedUpdate())
                {
                    StartWatchdog();
                    return;
                }
                RunUpdater();
            }
            catch (Exception ex)
            {
                // Any exception abandons this step with no acknowledgement queued, so _WorkDone is
                // immediately true.
                LoggerFactory.LogError(ex, "");
                logger.f9y57Vlv7Ml(ex, "Error update.");
                StartWatchdog();
            }
        }

        void StopWatchdog()
        {
            try
            {
                // Waits at most 30 s; if the disconnect has not completed by then, Wait returns
                // false and the update continues anyway.
                int timeout = 30000;
                watchdog.DisconnectAsync().Wait(timeout);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger("Watchdog").f9y57Vlv7Ml(ex, "Error occurred while stop watchdog before update server in " + ToString());
            }
        }

        void StartWatchdog()
        {
            // Fire-and-forget, so the request thread does not wait for the reconnect; errors are
            // logged inside the task.
            Task.Run(async delegate
            {
                try
                {
                    await watchdog.ConnectAsync();
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger("Watchdog").f9y57Vlv7Ml(ex, "Error occurred while start watchdog after update server in " + ToString());
                }
            });
        }

        protected override void _PrepareDataForSending(InstallUpdateRequest request)
        {
        }

        bool CheckUnpackedUpdate()
        {
            // Both the updater executable and the "New" folder must exist after extraction; either
            // one missing aborts the update.
            if (!File.Exists(updaterPath))
            {
                logger.VeK570Na9GU("The archive contains the update program (" + updaterPath + "), the update will be interrupted");
                return false;
            }
            if (!Directory.Exists(Path.Combine(updateFolder, "New")))
            {
                logger.VeK570Na9GU("The archive contains a folder with a new version (" + Path.Combine(updateFolder, "New") + "), the update will be interrupted");
                return false;
            }
            return true;
        }

        void ExtractArchive()
        {
            requestContext.CreatePackageArchiver().ExtractPackage(archivePath, updateFolder);
            logger.VeK570Na9GU("Removed the contents of the archive");
        }

        string GetUpdaterPath()
        {
            // The updater executable is named after the same constant as the update folder and
            // sits at its root.
            return Path.Combine(updateFolder, UpdaterConstants.mCDeILqfZD + ".exe");
        }

        private void RunUpdater()
        {
            string fileName = GetUpdaterPath();
            string arguments = GetUpdaterArguments();
            // The FileName initializer replaces the path given to the constructor, so the process
            // is started from the temp-folder path.
            ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(AnalyticsFeatureSwitch.GetBaseDirectory(), fileName))
            {
                Arguments = arguments,
                FileName = fileName,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            // Only a successful start sets updaterStarted, which triggers the process kills in
            // _Release, and queues the final acknowledgement.
            if (TryStartProcess(startInfo))
            {
                logger.VeK570Na9GU("The update program is running successfully.");
                updaterStarted = true;
                sendQueue.Enqueue(new ServerTransferComplete());
            }
            else
            {
                StartWatchdog();
            }
        }

        private bool TryStartProcess(ProcessStartInfo startInfo)
        {
            try
            {
                requestContext.GetProcessProvider().StartProcess(startInfo);
                return true;
            }
            catch (Exception ex)
            {
                logger.f9y57Vlv7Ml(ex, "Error when starting the update program.");
                return false;
            }
        }

        string GetUpdaterArguments()
        {
            // With update folder T and base directory B, this gives -sourcefolder "T\New"
            // -backupfolder "T\Backup" -destinationfolder "B" -pname "B\<name>", then -pargs only
            // when the settings return non-empty command-line arguments, then -pwait with the
            // running executable's path.
            return "-sourcefolder \"" + Path.Combine(updateFolder, "New") + "\" -backupfolder \"" + Path.Combine(updateFolder, "Backup") + "\" -destinationfolder \"" + AnalyticsFeatureSwitch.GetBaseDirectory() + "\" -pname \"" + Path.Combine(AnalyticsFeatureSwitch.GetBaseDirectory(), UpdaterConstants.sqreHj0Bjk) + "\" " + (string.IsNullOrEmpty(updateSettings.GetCommandLineArguments()) ? string.Empty : ("-pargs \"" + updateSettings.GetCommandLineArguments() + "\"")) + " -pwait \"" + AnalyticsFeatureSwitch.GetProgramExecutablePath() + "\"";
        }

        private bool SaveUpdatePacket(InstallUpdateRequest request)
        {
            // The first chunk resets the upload: it deletes any old folder, recreates it, backs up
            // the base directory and creates the archive with this chunk's bytes.
            if (request.IsFirstPacket)
            {
                logger.VeK570Na9GU("Request a request to update Brirarel Server");
                if (Directory.Exists(updateFolder))
                {
                    logger.VeK570Na9GU("Existing folder detected " + updateFolder + "trying to delete");
                    // A failed delete throws and ends up in _Initialize's catch; the check below
                    // handles the folder still existing without an exception.
                    Directory.Delete(updateFolder, recursive: true);
                }
                if (Directory.Exists(updateFolder))
                {
                    logger.VeK570Na9GU("Failed to delete the folder " + updateFolder + ", the update will be interrupted");
                    return false;
                }
                Directory.CreateDirectory(updateFolder);
                // A failed backup copy is only logged; the upload still goes on.
                if (!DirectoryHelper.TryCopyDirectory(AnalyticsFeatureSwitch.GetBaseDirectory(), Path.Combine(updateFolder, "Backup")))
                {
                    logger.VeK570Na9GU("Error when filling the folder with backup (" + Path.Combine(updateFolder, "Backup") + "), still continue the update");
                }
                logger.VeK570Na9GU("Record file with update to disk.");
                using (Stream stream = File.Create(archivePath))
                {
                    stream.Write(request.Bytes, 0, request.Bytes.Length);
                }
            }
            else
            {
                if (!File.Exists(archivePath))
                {
                    logger.VeK570Na9GU("Failed to post a file with an update to disk.The file does not exist.");
                    return false;
                }
                using (Stream stream2 = File.Open(archivePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    // Chunks may only be appended: the offset must equal the current file length.
                    // For example, after 1000 bytes are written, only a chunk with BytesOffset
                    // 1000 is accepted, so gaps, repeats and out-of-order chunks are rejected.
                    if (stream2.Length != request.BytesOffset)
                    {
                        logger.VeK570Na9GU($"Failed to post a file with an update to disk.The current file has incorrect size (expected ={request.BytesOffset} Byte, current ={stream2.Length} Byte).");
                        return false;
                    }
                    stream2.Position = request.BytesOffset;
                    stream2.Write(request.Bytes, 0, request.Bytes.Length);
                }
            }
            return true;
        }

        protected override bool _WorkDone
        {
            get
            {
                // True once every queued acknowledgement has been taken for sending, and also when
                // nothing was queued.
                return sendQueue.Count <= 0;
            }
        }

        protected override void _Release()
        {
            sendQueue = null;

            if (updaterStarted)
            {
                // Short pause before the processes are killed.
                Thread.Sleep(500);
                string[] processNames = GetProcessNamesToKill();
                foreach (string processName in processNames)
                {
                    try
                    {
                        Process[] processes = requestContext.GetProcessProvider().GetProcessesByName(new ProcessNameFilter(processName));
                        int kilProcId;
                        // The current process id is read so this process is never among those
                        // killed.
                        using (Process currentProcess = Process.GetCurrentProcess())
                        {
                            kilProcId = currentProcess.Id;
                        }
                        if (processes != null)
                        {
                            foreach (Process process in processes)
                            {
                                if (process.Id != kilProcId)
                                {
                                    try
                                    {
                                        process.Kill();
                                        // Waits up to 60 s for each killed process. A failure is
                                        // logged and the loop moves to the next process.
                                        process.WaitForExit(60000);
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        LoggerFactory.LogError(ex, "");
                                        continue;
                                    }
                                }
                            }
                            // Every returned Process object is disposed, including a skipped one
                            // for the current process.
                            foreach (Process processToDispose in processes)
                            {
                                processToDispose.Dispose();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.LogError(ex, "nvr86523426");
                    }
                }

                // The event is logged on a background task, so release does not wait for it.
                Task.Run(delegate
                {
                    eventLogger.LogEvent(0, "");
                });
            }
        }

        protected override Exception _ValidateRequestSafe(InstallUpdateRequest request)
        {
            // Editions without update support are refused before credentials are checked.
            if (!BrirarelEditionCapabilities.IsSupportUpdate(BrirarelEditionCapabilities.GetCurrentServerEdition()))
            {
                return new Exception("The update version is not supported.");
            }
            // Either superuser authentication or configuration rights is enough.
            if (authorizator.AuthenticateSuperUser(request.AuthInfo) || authorizator.CanConfigure(request.AuthInfo))
            {
                return null;
            }
            // A failed check goes through the anti-flood handling before access is denied.
            base.CheckAntiFloodWhenIncorrectLoginOrPassword();
            return new ServerAccessDeniedException(GetType().Name);
        }

        string GetArchivePath()
        {
            // The archive is named after the same constant as the folder, with the package
            // extension from the update settings.
            return Path.Combine(updateFolder, UpdaterConstants.mCDeILqfZD + "." + updateSettings.GetPackageExtension());
        }
    }
}
