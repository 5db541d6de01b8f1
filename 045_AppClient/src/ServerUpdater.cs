/*
 * Tracks a server update package and its backup folders, runs an external updater program to
 * install or revert, and reports the resulting state. The constructor reads the downloaded package
 * version from the update folder and the last updater exit code from a file, which set the
 * starting state and error. InstallUpdate and RollBackUpdate start the updater with different
 * arguments, wait for it to exit, and map its exit code to an error value. GetUpdateInfo re-reads
 * the package and backup versions, reconciles updateState with the running server version and the
 * error, and builds a ServerUpdateInfo. syncRoot guards the version, state and error fields.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using AppServices;
using aXDAXIdGllOaXcuGlAAu;
using Gardalor;
using Gardalor.Config;
using MelteRo;
using Gardalor.ConfigProviding;
using Gardalor.PlatformDependent.PlatformInfo;
using Gardalor.Util;
using Gardalor.ServerUpdate;
using Gardalor.ServerUpdate.Exceptions;

namespace App.Client
{
  public class ServerUpdater: AppServices.ComponentBase,
    Abstractions.IServerHost, AppServices.IUpdateCommands, ServerCore.ServerUpdateController, ServerCore.ServerUpdateInfoReader
  {
    readonly object syncRoot = new object();
    readonly AppServices.InstallationTypeProvider installationTypeProvider;
    readonly aXDAXIdGllOaXcuGlAAu.ServerInfoGetter serverInfoGetter;
    readonly Gardalor.ConfigProviding.ISingleServerConfigReader singleServerConfigReader;

    /// <summary>
    /// Version from the update folder's metadata file, or empty when no single matching package is
    /// there.
    /// </summary>
    String downloadedVersion;
    ServerUpdateStates updateState;

    /// <summary>
    /// Filled only by GetUpdateInfo; empty when no backup is found or the backup holds the version
    /// already running.
    /// </summary>
    String revertVersion;
    readonly Abstractions.ComponentLogger logger;
    Gardalor.ServerUpdate.ServerUpdateErrors updateError;
    /// <summary>
    /// Fixed at construction as the UpdateFiles subfolder of a server path.
    /// </summary>
    readonly String updateFolder;

    public ServerUpdater(Gardalor.ConfigProviding.ISingleServerConfigReader configReader
      , aXDAXIdGllOaXcuGlAAu.IEnableable enableable
      , AppServices.UpdateContext updateContext
      , AppServices.UpdateConfig updateConfig
      , AppServices.InstallationTypeProvider installationTypeProvider
      , Gardalor.Config.IServerReserving serverReserving
      , AppServices.ExternalServices externalServices
      , Gardalor.Config.ILicenseParametersReader licenseParametersReader) {
      logger = AppServices.Logger.GetLogger("ServerUpdate");
      singleServerConfigReader = configReader;
      this.installationTypeProvider = installationTypeProvider;
      var updateServices = new aXDAXIdGllOaXcuGlAAu.UpdateServices(configReader, enableable, updateContext, updateConfig, serverReserving, externalServices, licenseParametersReader);
      serverInfoGetter = new aXDAXIdGllOaXcuGlAAu.ServerInfoGetter(updateServices);
      updateFolder = System.IO.Path.Combine(AppServices.ServerPaths.gaJiDky4Cl(), "UpdateFiles");

      downloadedVersion = GetDownloadedVersion();
      // A matching package already on disk starts the updater in NewUpdateDownloaded, anything
      // else in NoUpdate.
      updateState = (string.IsNullOrEmpty(downloadedVersion) == false) ? ServerUpdateStates.NewUpdateDownloaded : ServerUpdateStates.NoUpdate;
      // ReadUpdaterExitCode deletes the exit code file, so a previous updater run's result is
      // picked up once only.
      updateError = ReadUpdaterExitCode();

      LogState("Initialization");
    }
    
    public void LogState(string message) {
      String downloaded;
      String revert;
      Gardalor.ServerUpdate.ServerUpdateErrors error;
      ServerUpdateStates state;

      // Fields are copied under the lock and the message is built and logged outside it, so
      // logging never holds syncRoot.
      lock (syncRoot) {
        downloaded = downloadedVersion;
        revert = revertVersion;
        state = updateState;
        error = updateError;
      }

      var stateText = ".State: \"" + state + "\". ";
      var downloadedText	= "Uploaded version: \"" + downloaded + "\". ";
      var revertText	= "Version: \"" + revert + "\". ";	
      logger.Info(message + stateText + downloadedText + revertText
        + string.Format("Error status: \"{0}\"", error));
    }

    public Gardalor.ServerUpdate.ServerUpdateStates GetUpdateState() {
      lock (syncRoot) {
        return updateState;
      }
    }
    
    public String GetUpdateFolder() {
      return updateFolder;
    }

    public void SetUpdateState(Gardalor.ServerUpdate.ServerUpdateStates state) {
      lock (syncRoot) {
        updateState = state;
        // Any explicit state change also resets the error to SuccessfullyCompleted, clearing an
        // earlier failure.
        updateError = Gardalor.ServerUpdate.ServerUpdateErrors.SuccessfullyCompleted;
      }
    }

    // 055's update requests (push a package into the update folder, run, revert, info) drive these.
    ServerUpdateStates ServerCore.ServerUpdateController.GetState() => GetUpdateState();
    void ServerCore.ServerUpdateController.SetState(ServerUpdateStates state) => SetUpdateState(state);
    string ServerCore.ServerUpdateController.GetPackageDirectoryPath() => GetUpdateFolder();
    /// <summary>
    /// Public entry that returns the same result as GetUpdateInfo.
    /// </summary>
    public ServerUpdateInfo GetServerUpdateInfo() => GetUpdateInfo();
    /// <summary>
    /// RunUpdate and RunRevert block until the updater process exits, because both target methods
    /// wait for it.
    /// </summary>
    void ServerCore.ServerUpdateController.RunUpdate() => InstallUpdate();
    void ServerCore.ServerUpdateController.RunRevert() => RollBackUpdate();

    public void InstallUpdate() {
      try {
        // State 4 and error 0 are set before the lock is taken; GetUpdateInfo turns state 4 into 3
        // when the updater later reports an error.
        updateState = (Gardalor.ServerUpdate.ServerUpdateStates)4;
        updateError = (Gardalor.ServerUpdate.ServerUpdateErrors)0;
        LogState("The command came to install the update.");

        lock (syncRoot) {
          // The updater executable is expected inside the update folder under the name from
          // UpdaterConstants plus ".exe".
          var updaterPath = System.IO.Path.Combine(GetUpdateFolder(), AppServices.UpdaterConstants.mCDeILqfZD + ".exe");

          if (File.Exists(updaterPath) == false) {
            logger.Error("The update file was not found.");
            // Caught by the FileNotFoundException handler below, which sets error 7 and rethrows
            // this same exception.
            throw new FileNotFoundException(updaterPath);
          }

          Process updaterProcess = null;
          try {

            // WaitForExit below runs while syncRoot is held, so GetUpdateState, SetUpdateState,
            // LogState and GetUpdateInfo wait until the updater finishes.
            updaterProcess = Process.Start(updaterPath, "-safeserverupdate");
            if (updaterProcess == null) {
              updateError = (Gardalor.ServerUpdate.ServerUpdateErrors)7;
              throw new ServerUpdateException("The update program did not start on unzipped reasons.Null returned as a process.");
            }

            updaterProcess.WaitForExit();

          }
          catch (System.Exception ex) {
            logger.Error("Error during startup or work update program.");
            throw new ServerUpdateException("Error during startup or work update program.", ex);
          }

          // A non-zero exit code is only recorded as updateError; the method still returns
          // normally.
          updateError = MapExitCode(updaterProcess.ExitCode);
        }
      }
      catch (System.IO.FileNotFoundException ex) {
        updateError = (Gardalor.ServerUpdate.ServerUpdateErrors)7;
        logger.Error(ex, "Could not update the server.");
        throw;
      }
      catch (System.Exception ex) {
        updateError = Gardalor.ServerUpdate.ServerUpdateErrors.InternalError;
        logger.Error(ex, "Could not update the server.");
        // Any other exception sets InternalError and is rethrown wrapped in ServerUpdateException.
        throw new ServerUpdateException("Error trying to update on the server.", ex);
      }
      finally {
        // Logs the final state whether the install succeeded or threw.
        LogState("A command is executed on the update setting.");
      }
    }

    public void RollBackUpdate() {
      try {
        var revertFolder = GetRevertFolder();
        // With no revert folder the method returns silently and leaves state and error untouched.
        if (string.IsNullOrWhiteSpace(revertFolder) == true) {
          return;
        }

        // State 5 marks a rollback in progress; GetUpdateInfo turns it into 3 when an error is
        // recorded.
        updateState = (Gardalor.ServerUpdate.ServerUpdateStates)5;
        updateError = (Gardalor.ServerUpdate.ServerUpdateErrors)0;
        LogState("The team came to roll back.");

        lock (syncRoot) {
          // The updater is taken from the backup folder being reverted to, not from the update
          // folder.
          var updaterPath = System.IO.Path.Combine(revertFolder, AppServices.UpdaterConstants.mCDeILqfZD + ".exe");

          if (File.Exists(updaterPath) == false) {            
            throw new System.IO.FileNotFoundException(updaterPath);
          }

          var revertProcess = System.Diagnostics.Process.Start(updaterPath, "-serverrevert");
          if (revertProcess == null) {
            updateError = (Gardalor.ServerUpdate.ServerUpdateErrors)7;
            // A process that fails to start here sets error 7 and returns without throwing.
            return;
          }

          revertProcess.WaitForExit();
          // As with install, a failing exit code is recorded and not thrown.
          updateError = MapExitCode(revertProcess.ExitCode);
        }
      }
      catch (System.IO.FileNotFoundException ex) {
        updateError = (Gardalor.ServerUpdate.ServerUpdateErrors)7;
        logger.Error(ex, "Could not update the server.");
        throw;
      }
      catch (System.Exception ex) {
        updateError = Gardalor.ServerUpdate.ServerUpdateErrors.InternalError;
        logger.Error(ex, "Could not update the server.");
        throw new Gardalor.ServerUpdate.Exceptions.ServerUpdateException("Error trying to roll back on the server.", ex);
      }
      finally {
        LogState("Command completed on rollback.");
      }
    }

    private ServerUpdateErrors ReadUpdaterExitCode() {
      // The exit code file lives under a different server path than the update folder.
      var exitCodePath = System.IO.Path.Combine(AppServices.ServerPaths.HMWi2nNcKa(), "UpdaterExitCode");
      if (File.Exists(exitCodePath) != false) {
        // If the file is not an integer, it is still deleted and the result counts as
        // InternalError.
        var exitCodeText = System.IO.File.ReadAllText(exitCodePath);
        // The file is deleted before parsing, so a bad value is not read again on the next start.
        File.Delete(exitCodePath);
        int exitCode;
        if (int.TryParse(exitCodeText, out exitCode) == false) {
          return ServerUpdateErrors.InternalError;
        }
        return MapExitCode(exitCode);
      }

      // A missing file counts as success.
      return ServerUpdateErrors.SuccessfullyCompleted;
    }

    public Gardalor.ServerUpdate.ServerUpdateInfo GetUpdateInfo() {
      try {
        // Server status is fetched before taking the lock.
        var serverInfo = serverInfoGetter.GetServerStatusInfo();
        lock (syncRoot) {
          downloadedVersion = GetDownloadedVersion();
          revertVersion = GetRevertVersion();
          // A backup equal to the running version, compared without regard to case, is cleared, so
          // IsRevertPossible becomes false for it.
          if (revertVersion.Equals(serverInfo.ServerVersion, StringComparison.InvariantCultureIgnoreCase)) {
            revertVersion = string.Empty;
          }
          if (updateState != (Gardalor.ServerUpdate.ServerUpdateStates)2) {
            // Unless the state is 2, it becomes 1 when there is no package or the package version
            // equals the running version by ordinal comparison, e.g. running "2.1" with downloaded
            // "2.1"; "2.1" against "2.1A" stays unchanged.
            if (string.IsNullOrWhiteSpace(downloadedVersion) || string.CompareOrdinal(serverInfo.ServerVersion, downloadedVersion) == 0) {
              updateState = (Gardalor.ServerUpdate.ServerUpdateStates)1;
            }
          }

          if (updateError != (Gardalor.ServerUpdate.ServerUpdateErrors)0) {
            // A recorded error turns an install (4) or rollback (5) in progress into state 3.
            if (updateState == (Gardalor.ServerUpdate.ServerUpdateStates)5 || updateState == (Gardalor.ServerUpdate.ServerUpdateStates)4) {
              updateState = (Gardalor.ServerUpdate.ServerUpdateStates)3;
            }
          }
          var secServer = singleServerConfigReader.TryGetSingleServerConfig().Config.GetServer(serverInfo.ServerId);
          // When this platform feature is disabled for the server's configuration, state 6
          // overrides everything decided above.
          if (PlatformDisabledFeatureChecker.IsFeatureDisabled(PlatformDisabledFeatures.ArchAdminWaitingWhileUpdate, secServer) == true) {
            updateState = (Gardalor.ServerUpdate.ServerUpdateStates)6;
          }

          // Passing false always yields Free, so the reported type uses the Free edition.
          var serverEditions = GetServerEdition(false);
          var serverType = GetServerType(serverEditions);
          var serverUpdateInfo = new ServerUpdateInfo() { 
            ServerId = serverInfo.ServerId
            , ServerName = serverInfo.ServerName
            , ServerVersion = serverInfo.ServerVersion 
            , ServerType = serverType
            , ServerUpdateState = updateState
            , DownloadedUpdateVersion = downloadedVersion
            , RevertVersion = revertVersion
            , IsRevertPossible = !string.IsNullOrEmpty(revertVersion)
            , Error = updateError
          };

          // The built info is serialized only to be written to the log.
          var serializedInfo = AppServices.Serializer.ioqME10u1r(serverUpdateInfo);
          var logMessage	= "ServerUpDateInfo invitation.Result. \r\n" + serializedInfo;
          logger.Info(logMessage);

          return serverUpdateInfo;
        }
      }
      catch (System.Exception ex) {
        logger.Error(ex, "Failed to get ServerInfoupdate.");
        // Any failure, including from the config lookup, is rethrown wrapped in
        // ServerUpdateException.
        throw new Gardalor.ServerUpdate.Exceptions.ServerUpdateException("Error trying to collect updating information.", ex);
      }
      finally {
        LogState("Completed execution of a request for receiving the server status.");
      }
    }

    private ServerType GetServerType(ServerEditions serverEdition) {
      try {
        // Package matching compares this object with the metadata's ServerType using
        // ServerType.Equals, so each property set here takes part in that match.
        return new ServerType() {
          InstallationType = installationTypeProvider.x1o5ROewIvH()
          , OsType = AppServices.OsVersionChecker.G2dcUtYy6C(System.Environment.OSVersion) == true ? OSType.Windows : OSType.Debian
          , ServerEdition = serverEdition
          , IsNvrMode = CommandLineArgs.Create().NvrFlag
          , Platform = System.Environment.Is64BitProcess == true ? Platforms.x64 : Platforms.x86
        };
      }
      catch (Exception ex) {
        throw new Gardalor.ServerUpdate.Exceptions.ServerUpdateException("Error when receiving a server type.", ex);
      }
    }

    private MelteRo.ServerEditions GetServerEdition(bool useLicense) {
      try {
        if (useLicense == false) {
          // Returns Free without contacting the server.
          return ServerEditions.Free;
        }

        var serverInfo = serverInfoGetter.GetServerStatusInfo();
        var productEdition = serverInfo.LicenseParameters.ProductEdition;
        // These two product editions map to Express, any other licensed edition to Base.
        if (productEdition == ProductEditions.FegUsbExtended || productEdition == ProductEditions.InterSystemUsrStandart) {
          return ServerEditions.Express;
        }
        else {
          return ServerEditions.Base;
        }
      }
      catch (System.Exception ex) {
        throw new Gardalor.ServerUpdate.Exceptions.ServerUpdateException("Error when receiving a server type.", ex);
      }
    }

    private String GetDownloadedVersion() {
      return ReadPackageVersion(GetUpdateFolder());
    }

    private String GetRevertVersion() {
      var revertFolder = GetRevertFolder();
      if (string.IsNullOrWhiteSpace(revertFolder) == true) {
        return string.Empty;
      }

      // Backups are also accepted when they match the licensed edition, not only Free.
      return ReadPackageVersion(revertFolder, true);
    }

    private String GetRevertFolder() {
      try {
        var latestFolder = GetLatestBackupFolder();
        if (string.IsNullOrWhiteSpace(latestFolder) == true) {
          return string.Empty;
        }

        var latestNumber = GetBackupNumber(latestFolder);
        // The revert target is the backup numbered one below the newest; e.g. newest "12_a_b_c"
        // leads to the folder numbered 11.
        return FindBackupFolder(latestNumber - 1);
      }
      catch (System.Exception) {
      }

      // Any exception while scanning or parsing backup folders yields an empty string.
      return string.Empty;
    }

    private string ReadPackageVersion(string folder, bool checkLicensedEdition = false) {
      if (Directory.Exists(folder) == false) {
        return string.Empty;
      }

      var directoryInfo = new System.IO.DirectoryInfo(folder);
      // Exactly one "Update*.xml" file must be present; none or several give an empty version.
      var metadataFiles = directoryInfo.GetFiles("Update*.xml");
      if (metadataFiles.Length != 1) {
        return string.Empty;
      }

      var metadata = Gardalor.ServerUpdate.UpdatePackageMetadata.CreateFromXmlString(System.IO.File.ReadAllText(metadataFiles[0].FullName));
      var serverEdition = GetServerEdition(false);
      var serverType = GetServerType(serverEdition);

      // The package is first matched against the Free edition type; for backups a miss is retried
      // against the licensed edition.
      var isMatching = IsMatchingServerType(metadata, serverType);
      if (checkLicensedEdition == true && isMatching == false) {
        var licensedEdition = GetServerEdition(true);
        var licensedServerType = GetServerType(licensedEdition);
        isMatching = IsMatchingServerType(metadata, licensedServerType);
      }

      if (isMatching == false) {
        logger.Info("Detected update files from the server of another type.");
        return string.Empty;
      }

      return metadata.Version;
    }

    private Boolean IsMatchingServerType(Gardalor.ServerUpdate.UpdatePackageMetadata metadata, ServerType serverType) {
      var packageServerType = metadata.ServerType;
      return serverType.Equals(packageServerType);
    }

    private Gardalor.ServerUpdate.ServerUpdateErrors MapExitCode(Int32 exitCode) {
      // Codes 0, 1, 4, 5, 8, 9 and 10 have their own mapping; any other code, e.g. 2, 3, 6 or 7,
      // becomes InternalError.
      switch (exitCode) {
        case 0x00000000:
          return Gardalor.ServerUpdate.ServerUpdateErrors.SuccessfullyCompleted;
        case 0x00000001:
          return Gardalor.ServerUpdate.ServerUpdateErrors.InternalError;
        case 0x00000004:
          return Gardalor.ServerUpdate.ServerUpdateErrors.NoAdministratorRights;
        case 0x00000005:
          return Gardalor.ServerUpdate.ServerUpdateErrors.ConnectionError;
        case 0x00000008:
          return Gardalor.ServerUpdate.ServerUpdateErrors.DecompressionError;
        case 0x00000009:
          return Gardalor.ServerUpdate.ServerUpdateErrors.InvalidSignatureOfDownloadedFile;
        case 0x0000000A:
          return Gardalor.ServerUpdate.ServerUpdateErrors.FileServiceFolderRecording;
        default:
          return Gardalor.ServerUpdate.ServerUpdateErrors.InternalError;
      }
    }
    
    private String GetLatestBackupFolder() {
      var backupRoot = AppServices.ServerPaths.DMliMtPHb3();

      string[] dirs = System.IO.Directory.GetDirectories(backupRoot);

      // Get the first directory
      var bestDirectory = dirs.FirstOrDefault(IsBackupFolder);

      if (string.IsNullOrWhiteSpace(bestDirectory) == true) {
        // No backup folders yields null, which GetRevertFolder treats like an empty path.
        return null;
      }

      // Determine which directory is newer
      foreach (var directory in dirs) {
        if (IsBackupFolder(directory) == false) {
          continue;
        }

        // Each backup folder is compared with the best so far, so the result is the newest by
        // IsNewer.
        if (IsNewer(directory, bestDirectory) == true) {
          bestDirectory = directory;
        }
      }

      return System.IO.Path.Combine(backupRoot, bestDirectory);
    }

    private bool IsBackupFolder(string path) {
      var directoryName = System.IO.Path.GetFileName(path);
      if (string.IsNullOrWhiteSpace(directoryName) == true) {
        return false;
      }

      var parts = directoryName.Split('_');
      // A backup folder name must split into exactly four parts on '_', e.g. "12_a_b_c"; "12_a_b"
      // is rejected.
      return parts.Length == 4;
    }

    private int GetBackupNumber(string path) {
      var directoryName = System.IO.Path.GetFileName(path);
      if (string.IsNullOrWhiteSpace(directoryName) == true) {
        throw new System.Exception("Invalid name of the Version Folder Rollback.");
      }

      var parts = directoryName.Split('_');
      if (parts.Length < 1) {
        throw new System.Exception("Invalid name of the Version Folder Rollback.");
      }

      var number = 0;
      // The first part must parse as an integer; otherwise this throws, and GetRevertFolder turns
      // that into an empty string.
      if (int.TryParse(parts.First(), out number) == false) {
        throw new System.Exception("Invalid name of the Version Folder Rollback.");
      }

      return number;
    }

    private String FindBackupFolder(int number) {
      string[] dirs = System.IO.Directory.GetDirectories(AppServices.ServerPaths.DMliMtPHb3());

      // Get the first directory
      var bestDirectory = dirs.FirstOrDefault();
      // Returns null when the backup root has no subfolders at all.
      if (string.IsNullOrWhiteSpace(bestDirectory) == true) {
        return null;
      }

      foreach (var directory in dirs) {
        if (IsBackupFolder(directory) == false) {
          continue;
        }

        // Throws for a four-part name whose first part is not an integer, which ends the search
        // through GetRevertFolder's catch.
        var backupNumber = GetBackupNumber(directory);
        if (backupNumber == number) {
          return directory;
        }
      }

      return null;
    }
    
    private bool IsNewer(string path, string otherPath) {
      var name = System.IO.Path.GetFileName(path);
      var otherName = System.IO.Path.GetFileName(otherPath);
      if (string.IsNullOrWhiteSpace(name) == true || string.IsNullOrWhiteSpace(otherName) == true) {
        return false;
      }

      var prefix = name.Split('_').First();
      var otherPrefix = otherName.Split('_').First();

      int number;
      int otherNumber;
      // When both prefixes are integers they compare numerically, so "10" is newer than "9".
      if (int.TryParse(prefix, out number) && int.TryParse(otherPrefix, out otherNumber)) {
        return number > otherNumber;
      }

      // Otherwise prefixes compare as text ignoring case, where "10" sorts before "9x".
      return string.Compare(prefix, otherPrefix, StringComparison.OrdinalIgnoreCase) > 0;
    }
  }
}
