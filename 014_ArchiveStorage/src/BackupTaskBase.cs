/*
 * Runs periodic database backups for the archive. A background thread wakes every five seconds
 * and, at most once a minute, takes each registered provider's instance name. For each one it
 * resolves the database path through BackupTaskBase and hands a BackupFile for that path to a
 * runner. BackupTaskBase holds checks shared by subclasses: a Firebird probe query that decides
 * whether a file opens, a state test over a file's companion files, and removal of stray .BKP and
 * .CRPT files. BackupFile maps one database path to its .CRPT, .RST, .delta and numbered .BKP
 * companions and moves or deletes them. DatabaseBackupException classifies error text so that
 * BackupManager can decide whether to raise its restart event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using FirebirdSql.Data.FirebirdClient;

using Gardalor.Util.ThreadUtility;
using Gardalor.Archiving.DatabaseBackup;
using ArchiveKeys;
using ArchiveCommon;

namespace ArchiveStorage
{
	#region Types

	#region Types

	/// <summary>
	/// Abstract members are left to subclasses; the checks below need only the archive manager for
	/// paths and the config for Firebird connection settings.
	/// </summary>
	abstract class BackupTaskBase: IFileEntryOperations
	{
		protected readonly ILogicDriveService archiveManager;
		protected readonly Gardalor.Archiving.ArchiveConfig config;
		protected readonly ActivityLogger logger = LogManager.GetLogger ("DatabaseBackup");

		public abstract void Activate(IFileEntryInfo p0, int p1 = 0);
		public abstract void Deactivate(IFileEntryInfo p0, int p1 = 0);
		public abstract bool Exists(IFileEntryInfo p0);
		public abstract void ReleaseLock(IFileEntryInfo p0, int p1 = 0);
		public abstract void Unlock(IFileEntryInfo p0, int p1 = 0);

		protected BackupTaskBase(ILogicDriveService archiveManager, Gardalor.Archiving.ArchiveConfig config)
		{
			this.archiveManager = archiveManager;
			this.config = config;
		}

		#region Files finders

		/// <summary>
		/// Asks the archive manager for an archive id for the current UTC time and builds the
		/// instance's file path under that drive's base directory; the path stays empty and the
		/// result is false when no drive config comes back.
		/// </summary>
		public bool TryGetPath(string instanceName, out string path)
		{
			path = string.Empty;

			var archiveId = archiveManager.CreateArchive (DateTime.UtcNow, false, Gardalor.NewArchive.ArchiveTypes.Video);
			var driveConfig = archiveManager.GetDriveConfig (archiveId);
			if (driveConfig == null)
			{
				return false;
			}

			path = ArchiveTable.GetFullFilePath (driveConfig.ArchiveBaseDirectory, archiveId, instanceName);

			return true;
		}

		#endregion

		#region External checker

		/// <summary>
		/// IsLocked probes the main database path (Name), while IsReadOnly below probes Owner,
		/// which for a BackupFile is the .RST path.
		/// </summary>
		public bool IsLocked(IFileEntryInfo entry)
		{
			return CheckDatabase(entry.Name);
		}

		public bool IsReadOnly(IFileEntryInfo entry)
		{
			return CheckDatabase (entry.Owner);
		}

		/// <summary>
		/// Opens a connection and runs a one-row query against RDB$DATABASE; the result is true
		/// only when a row comes back holding the literal "success".
		/// </summary>
		private bool CheckDatabase (string path)
		{
			try
			{
				logger.Debug ($"Checking file {path}");
				using (var connection = new FbConnection (BuildConnectionString (path)) )
				using (var command = new FbCommand ("select 'success' from RDB$DATABASE", connection) )
				{
					connection.Open ();
					using (var reader = command.ExecuteReader () )
					{
						if (!reader.Read ())
						{
							return false;
						}

						if (reader [0].ToString () != "success")
						{
							return false;
						}
					}
				}

				return true;
			}
			catch ( FbException ax )
			{
				logger.Debug ($"Checking the file failed because of Firebird: {ax.Message}");

				// One specific Firebird error code is counted as a successful check, so the method
				// returns true without a readable answer.
				if (ax.ErrorCode == 335544721)
				{
					return true;
				}

				// A message naming a .delta file, or the other listed code, is rethrown as
				// DatabaseBackupException, which maps that code to DeltaMissing; all other
				// Firebird and general errors are logged and end as false.
				if (ax.Message.Contains(".delta") || ax.ErrorCode == 335544344)
				{
					throw new DatabaseBackupException (message: "File check failed due to firebird server", innerException: ax, output: string.Empty, error: ax.Message);
				}
			}
			catch ( Exception ex )
			{
				logger.Debug ($"Checking the file failed due to an error: {ex.Message}");
			}

			return false;
		}

		#endregion

		/// <summary>
		/// For a BackupFile this is true only when both the main file (IsEncrypted) and the .delta
		/// file (IsShared) exist on disk.
		/// </summary>
		public bool CanOpen (IFileEntryInfo entry)
		{
			return entry.IsEncrypted && entry.IsShared;
		}

		/// <summary>
		/// For a BackupFile the three flags are the existence of the main file, the .CRPT file and
		/// .BKP0. If none is present the result is false. If all are present and the main file is
		/// shorter than the .CRPT file, it is true (10 MB main against a 12 MB .CRPT gives true).
		/// Otherwise a present main file decides by the Firebird probe: opening gives false and
		/// failing gives true. With no main file, any level 0 file gives true and a lone .CRPT
		/// gives false.
		/// </summary>
		public bool IsHidden (IFileEntryInfo entry)
		{
			var mainExists = entry.IsEncrypted;
			var cryptExists = entry.IsDeleted;
			var levelExists = entry.IsFolder;

			var allExist = mainExists && cryptExists && levelExists;
			if (!mainExists && !cryptExists && !levelExists)
			{
				return false;
			}

			if (allExist && entry.GetOffset() < entry.GetSize())
			{
				return true;
			}

			var isValid = IsLocked(entry);
			if (mainExists && isValid)
			{
				return false;
			}

			if (mainExists && !isValid)
			{
				return true;
			}

			if (cryptExists && levelExists)
			{
				return true;
			}
			if (!cryptExists && levelExists)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns quietly when the directory or the file itself is missing. Every candidate is
		/// attempted, and the first IOException is rethrown after the loop so one locked file does
		/// not stop the rest. Other exception types propagate at once.
		/// </summary>
		public void DeleteStaleBackups(IFileEntryInfo entry)
		{
			var path = entry.Name;
			var file = new FileInfo (path);

			if (file.Directory == null || !file.Directory.Exists)
			{
				return;
			}

			if (!file.Exists)
			{
				return;
			}

			var allFiles = file.Directory.GetFiles().Select (x => x.FullName).ToList ();
			var backupFiles = FindBackupFiles (path, allFiles);
			if (backupFiles.Count == 0)
			{
				return;
			}

			var deleteLogger = LogManager.GetLogger ("DatabaseBackup_Delete");
			Exception ex = null;
			foreach (var backupFile in backupFiles)
			{
				try
				{
					deleteLogger.Info ($"Deleting backup file: {backupFile}");
					File.Delete(backupFile);
				}
				catch ( IOException iOException )
				{
					deleteLogger.Error (iOException, $"Failed to delete backup file: {backupFile}");

					if (ex == null)
					{
						ex = iOException;
					}
				}
			}

			if (ex != null)
			{
				throw ex;
			}
		}

		#region Helpers
			/// <summary>
			/// Drops paths starting with basePath, then takes those containing the base extension
			/// followed by ".BKP" or ".CRPT", matched case-sensitively. Example: base "/db/a.fdb"
			/// with "/db/b.fdb.BKP0" and "/db/a.fdb.BKP0" keeps only "/db/b.fdb.BKP0". A path
			/// holding both tokens appears twice.
			/// </summary>
			public static List<string> FindBackupFiles(string basePath, List<string> files)
			{
				var extension = Path.GetExtension(basePath).Trim('.');
				var result = new List<string>();

				var candidates = files
					.Where(x => !x.StartsWith(basePath))
				;
				var bkpFiles = candidates
					.Where(x => x.Contains(extension + ".BKP"))
				;
				var crptFiles = candidates
					.Where(x => x.Contains(extension + ".CRPT"))
				;
				result.AddRange(bkpFiles);
				result.AddRange(crptFiles);

				return result;
			}

			/// <summary>
			/// In embedded or local-storage mode the given path is the database. Otherwise only its
			/// file name is joined onto the configured storage path, so same-named files in
			/// different folders resolve to one database. Pool settings come from config unless
			/// usePooling is false.
			/// </summary>
			private string BuildConnectionString (string path, bool usePooling = true)
			{
				var builder = new FbConnectionStringBuilder
				{
					ServerType = FbServerType.Default,
					Port = config.FirebirdConfig.Port,
					DataSource = config.FirebirdConfig.Ip,
					UserID = config.FirebirdConfig.User,
					Password = config.FirebirdConfig.Password
				};

				if (config.FirebirdConfig.IsEmbedded || config.FirebirdConfig.IsLocalDatabaseStorage)
				{
					builder.Database = path;
				}
				else
				{
					builder.Database = Path.Combine (config.FirebirdConfig.DatabaseStoragePath, Path.GetFileName (path));
				}

				builder.Charset = "UTF8";
				builder.ConnectionTimeout = config.FirebirdConfig.ConnectionTimeoutSeconds;
				builder.ConnectionLifeTime = config.FirebirdConfig.ConnectionLifeTimeSeconds;
				builder.Dialect = 3;

				if (usePooling)
				{
					builder.Pooling = config.FirebirdConfig.Pooling;
					builder.MinPoolSize = config.FirebirdConfig.MinPoolSize;
					builder.MaxPoolSize = config.FirebirdConfig.MaxPoolSize;
				}
				else
				{
					builder.Pooling = false;
				}

				builder.PacketSize = 16384;

				return builder.ToString ();
			}
		#endregion
	}

	#endregion

	/// <summary>
	/// Message appends the output and error text to the base message; ErrorType is set once, in the
	/// constructor.
	/// </summary>
	class DatabaseBackupException: Exception
	{
		public string ErrorText { get; private set; }

		public string OutputText { get; private set; }

		public BackupErrorType ErrorType { get; private set; }

		public override string Message
		{
			get
			{
				var builder = new StringBuilder();
				builder.AppendLine(base.Message);
				builder.AppendLine($"Output: {OutputText}");
				builder.AppendLine($"Error: {ErrorText}");
				return builder.ToString();
			}
		}

		public DatabaseBackupException(string message, Exception innerException, string output, string error): base(message, innerException)
		{
			ErrorText = error;
			OutputText = output;
			DetectErrorType ();
		}

		public DatabaseBackupException(string message, string output, string error): this(message, null, output, error)
		{
		}

		/// <summary>
		/// Checks run in order and the first match wins: the level-related texts give LevelMissing,
		/// and a .delta open error or the Firebird code also handled in CheckDatabase gives
		/// DeltaMissing. An IO error (87) text gives WinApiError and anything else gives Unknown.
		/// ErrorText must not be null here.
		/// </summary>
		private void DetectErrorType()
		{
			if ( (ErrorText.Contains("Failure: Error") && ErrorText.Contains("creating backup file") && ErrorText.Contains("(80)"))
				|| (ErrorText.Contains("Failure: Cannot find record for database") && ErrorText.Contains("backup level") && ErrorText.Contains("in the backup history"))
				|| (ErrorText.Contains("Failure: Cannot get backup guid clumplet from L0 backup")))
			{
				ErrorType = BackupErrorType.LevelMissing;
				return;
			}

			if ( (ErrorText.Contains ("I/O error during \"CreateFile(open)\" operation for file") && ErrorText.Contains (".delta"))
				|| (InnerException as FbException)?.ErrorCode == 335544344
			)
			{
				ErrorType = BackupErrorType.DeltaMissing;
				return;
			}

			if (ErrorText.Contains("Failure: IO error (87) reading file:"))
			{
				ErrorType = BackupErrorType.WinApiError;
				return;
			}

			ErrorType = BackupErrorType.Unknown;
		}
	}

	/// <summary>
	/// The other three paths are fixed suffixes on the main path, and level files are named
	/// path.BKP0, path.BKP1 and so on. The Is* properties query the file system on every read, so
	/// results can change between calls.
	/// </summary>
	class BackupFile: IFileEntryInfo
	{
		private readonly string mainPath;
		private readonly string cryptPath;
		private readonly string restorePath;
		private readonly string deltaPath;

		public string Name => mainPath;
		public string Path => cryptPath;
		public string Owner => restorePath;
		public string Checksum => deltaPath;
		public bool IsEncrypted => File.Exists(Name);
		public bool IsDeleted => File.Exists(Path);
		public bool IsFolder => File.Exists(GetLevelPath (0));
		public bool IsCompressed => File.Exists(Owner);
		public bool IsShared => File.Exists(Checksum);

		public BackupFile(string path)
		{
			mainPath = path;
			cryptPath = Name + ".CRPT";
			restorePath = Name + ".RST";
			deltaPath = Name + ".delta";
		}

		#region Files actions

		/// <summary>
		/// GetOffset is the main file's length and GetSize the .CRPT file's; FileInfo.Length throws
		/// FileNotFoundException for a missing file.
		/// </summary>
		public long GetOffset()
		{
			var file = new FileInfo (Name);
			return file.Length;
		}

		public long GetSize()
		{
			var file = new FileInfo (Path);
			return file.Length;
		}

		/// <summary>
		/// Returns false when neither the main file nor the .CRPT file is present. If .CRPT exists
		/// the main file is deleted; otherwise the main file is renamed to .CRPT. Only IOException
		/// becomes false.
		/// </summary>
		public bool IsPending()
		{
			if (!IsEncrypted && !IsDeleted)
			{
				return false;
			}

			try
			{
				if (IsDeleted)
				{
					File.Delete (Name);
				}
				else
				{
					File.Move (Name, Path);
				}
			}
			catch ( IOException )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns false when no .RST exists. Otherwise any main file is removed, with retries for
		/// up to five seconds, and .RST is moved into its place. If the main file survives, the
		/// move raises IOException and the result is false.
		/// </summary>
		public bool IsLinked()
		{
			try
			{
				if (!IsCompressed)
				{
					return false;
				}

				if (IsEncrypted)
				{
					TryDeleteFile (Name);
				}

				File.Move (Owner, Name);
			}
			catch ( IOException )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// These wrappers each delete one companion: IsVisible the .CRPT, CanDelete the main file,
		/// CanShare the .RST, CanWrite the newest level and CanRead the .delta. A missing file
		/// counts as success.
		/// </summary>
		public bool IsVisible (int timeout = 0)
		{
			return TryDeleteFile (Path, timeout);
		}

		public bool CanDelete (int timeout = 0)
		{
			return TryDeleteFile (Name, timeout);
		}

		public bool CanShare (int timeout = 0)
		{
			return TryDeleteFile (Owner);
		}

		public bool CanWrite (int timeout = 0)
		{
			return TryDeleteFile (GetMimeType());
		}

		public bool CanRead (int timeout = 0)
		{
			return TryDeleteFile (Checksum, timeout);
		}
		#endregion

		#region Levels actions

		/// <summary>
		/// The count of path.BKP* files minus one is taken as the newest level: with BKP0 and BKP1
		/// present, the count is 2 and the result is path.BKP1. The result is empty when BKP0 is
		/// missing.
		/// </summary>
		public string GetMimeType()
		{
			if (!IsFolder)
			{
				return string.Empty;
			}

			var level = GetVersion ();

			if (level == 0)
			{
				return string.Empty;
			}

			return GetLevelPath (level - 1);
		}

		/// <summary>
		/// With BKP0 and BKP1 present this returns path.BKP2; it is empty when the main file is
		/// missing.
		/// </summary>
		public string GetNextLevelPath()
		{
			if (!IsEncrypted)
			{
				return string.Empty;
			}

			var level = GetVersion ();

			return GetLevelPath (level);
		}

		public int GetVersion()
		{
			return GetTags().Count;
		}

		/// <summary>
		/// Only the top directory is searched; any file whose name starts with name.BKP is counted.
		/// </summary>
		public List<string> GetTags()
		{
			var directory = new DirectoryInfo (System.IO.Path.GetDirectoryName (Name));
			var fileName = System.IO.Path.GetFileName (Name);

			return directory
				.GetFiles($"{fileName}.BKP*", SearchOption.TopDirectoryOnly)
				.Select (x => x.FullName)
				.ToList ();
		}

		/// <summary>
		/// Uses the newest level's creation time when a level exists, else the main file's.
		/// </summary>
		public DateTime GetModifiedTime()
		{
			var time = GetCreationTimeUtc (Name);
			var lastLevel = GetMimeType();
			if (!string.IsNullOrEmpty(lastLevel))
			{
				time = GetCreationTimeUtc(lastLevel);
			}

			return time;
		}

		/// <summary>
		/// The file's creation time. Under Mono File.GetCreationTimeUtc gives the earlier of the last
		/// write and status change, so a database in use never looked a day old and got no first
		/// backup: on Linux the birth time from stat (%W, 0 where the file system keeps none) counts
		/// when it is the earlier one.
		/// </summary>
		private static DateTime GetCreationTimeUtc(string path)
		{
			var time = File.GetCreationTimeUtc(path);
			if (Environment.OSVersion.Platform == PlatformID.Unix && File.Exists(path))
			{
				try
				{
					using (var stat = Process.Start(new ProcessStartInfo("stat", "-c %W \"" + path + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
					{
						var output = stat.StandardOutput.ReadToEnd();
						// Output is read before waiting. A non-numeric or non-positive answer, a
						// non-zero exit, or a wait past five seconds falls back to the .NET value,
						// as does any exception from starting stat.
						if (stat.WaitForExit(5000) && stat.ExitCode == 0 && long.TryParse(output.Trim(), out var seconds) && seconds > 0)
						{
							var birth = DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
							return birth < time ? birth : time;
						}
					}
				}
				catch (Exception)
				{
				}
			}

			return time;
		}

		/// <summary>
		/// Divides the main file's length by a fixed byte count and truncates, so any file smaller
		/// than that count gives 0.
		/// </summary>
		public int GetRevision()
		{
			var file = new FileInfo (Name);
			return (int) (file.Length / 966367641.6);
		}

		/// <summary>
		/// True when the main file or its levels are absent. Stops with false on the first
		/// IOException, leaving the remaining levels in place.
		/// </summary>
		public bool HasChildren()
		{
			var file = new FileInfo (Name);

			if (!IsEncrypted)
			{
				return true;
			}

			var levels = file.Directory.GetFiles($"{file.Name}.BKP*");
			if (levels.Length == 0)
			{
				return true;
			}

			foreach (var x in levels)
			{
				try
				{
					LogManager.GetLogger("DatabaseBackup_Delete").Info($"Deleting backup file: {x.FullName}");
					x.Delete();
				}
				catch ( IOException )
				{
					return false;
				}
			}

			return true;
		}
		#endregion

		#region Helpers

		private string GetLevelPath (int level)
		{
			if (level < 0)
			{
				throw new ArgumentException ("LEVEL can not be negative");
			}

			return $"{Name}.BKP{level}";
		}

		/// <summary>
		/// A missing file counts as deleted. Otherwise up to ten tries are made within the timeout,
		/// sleeping a tenth of it after each IOException (5000 ms gives 500 ms sleeps). The result
		/// is false when tries or time run out.
		/// </summary>
		private bool TryDeleteFile(string path, int timeout = 5000)
		{
			if (!File.Exists (path) )
			{
				return true;
			}

			var start = DateTime.UtcNow;
			var attempts = 0;
			while (!TimeHelper.IsElapsed (DateTime.UtcNow, start, timeout, true) && attempts < 10)
			{
				try
				{
					File.Delete (path);
					return true;
				}
				catch ( IOException )
				{
					Thread.Sleep (timeout / 10);
					attempts++;
				}
			}

			return false;
		}
		#endregion
	}

	class BackupStepException: Exception
	{
		public BackupStepException(string message): base(message)
		{
		}
	}

	#endregion

	#region Main

	/// <summary>
	/// The completed-handler methods subscribe to backupFailed, raised when a backup step fails;
	/// the failed-handler methods subscribe to restartRequired, raised only for WinApiError.
	/// </summary>
	class BackupManager
	{
		private event CompletionCallback backupFailed;
		private event CompletionCallback restartRequired;

		#region Events

		public void AddCompletedHandler(CompletionCallback handler)
		{
			backupFailed += handler;
		}

		public void RemoveCompletedHandler(CompletionCallback handler)
		{
			backupFailed -= handler;
		}

		public void AddFailedHandler(CompletionCallback handler)
		{
			restartRequired += handler;
		}

		public void RemoveFailedHandler(CompletionCallback handler)
		{
			restartRequired -= handler;
		}
		#endregion

		private bool stopRequested;
		private Thread workerThread;

		private readonly BackupTaskBase backupTask;
		private readonly FrameSourceRegistry registry;
		private readonly ActivityLogger logger = LogManager.GetLogger ("DatabaseBackup");

		public BackupManager(BackupTaskBase backupTask, FrameSourceRegistry registry)
		{
			this.registry = registry;
			this.backupTask = backupTask;
		}

		#region Public interface

		/// <summary>
		/// A new worker starts only when none exists or the last one has ended, so calls while it
		/// runs just cancel a pending stop. DatabaseException is logged and rethrown as is; any
		/// other failure sets the stop flag and is wrapped.
		/// </summary>
		public void Start()
		{
			stopRequested = false;

			try
			{
				if (workerThread == null)
				{
					workerThread = new Thread (RunLoop)
					{
						Name = "DbBackup",
						IsBackground = true
					};
					workerThread.Start();
				}
				else if (!workerThread.IsAlive)
				{
					workerThread = new Thread (RunLoop)
					{
						Name = "DbBackup",
						IsBackground = true
					};
					workerThread.Start();
				}
			}
			catch ( Gardalor.Archiving.DatabaseException ax )
			{
				logger.Error (ax, "Error starting backup manager");
				throw;
			}
			catch ( Exception ex )
			{
				stopRequested = true;
				logger.Error (ex, "Error starting backup manager");
				throw new Gardalor.Archiving.DatabaseException ("The backup manager failed.", ex);
			}
		}

		/// <summary>
		/// Only sets the flag; the worker sees it after its current sleep and pass.
		/// </summary>
		public void Stop()
		{
			stopRequested = true;
		}

		public bool StopAndWait(int timeout)
		{
			stopRequested = true;

			var stopped = true;
			if (workerThread != null)
			{
				// The reference is kept when the join times out, so a later Start reuses the
				// running thread instead of creating a second one.
				stopped = workerThread.Join(timeout);
				if (stopped)
				{
					workerThread = null;
				}
			}

			return stopped;
		}
		#endregion

		#region Private

		/// <summary>
		/// lastRun starts a minute in the past, so the first check after the opening sleep can
		/// already count as elapsed. An exception escaping any instance ends the loop and the
		/// thread, and a later Start can then create a new one.
		/// </summary>
		private void RunLoop()
		{
			try
			{
				ThreadUtility.EnterBackgroundProcessingMode();

				logger.Info ("Backup manager has been launched.");

				var lastRun = DateTime.UtcNow.AddMilliseconds(-60000);
				while (!stopRequested)
				{
					Thread.Sleep(5000);

					if (TimeHelper.IsElapsed (DateTime.UtcNow, lastRun, 60000, true))
					{
						lastRun = DateTime.UtcNow;

						// Provider names are copied to a list first, so each pass works over a
						// snapshot of the registry.
						foreach (var instanceName in registry.GetAllProviders().Select(x => x.InstanceName).ToList())
						{
							BackupInstance (instanceName);
						}
					}
				}

				logger.Info ("Backup manager stopped.");
			}
			catch ( Exception ex )
			{
				logger.Error (ex, "The flow of the pacap manager was unexpectedly interrupted");
			}
		}

		/// <summary>
		/// BackupStepException raises backupFailed. DatabaseBackupException raises restartRequired
		/// only for WinApiError and is otherwise dropped. Other exceptions reach RunLoop and end
		/// it.
		/// </summary>
		private void BackupInstance(string instanceName)
		{
			if (!backupTask.TryGetPath (instanceName, out var dbPath))
			{
				logger.Warn ("Backup manager didn't find db file for backup.");
				return;
			}

			var runner = new DatabaseBackupRunner(new BackupFile (dbPath), backupTask);

			try
			{
				runner.RunBackup ();
			}
			catch ( BackupStepException e )
			{
				logger.Error (e, $"Failed to perform backup on file: {dbPath}");

				RaiseBackupFailed ();
			}
			catch ( DatabaseBackupException x )
			{
				if (x.ErrorType != BackupErrorType.WinApiError)
				{
					return;
				}

				logger.Error (x, "There was an error related to WinApi in the nbackup program. See TECH-5560. Stopping backup manager.");

				RaiseRestartRequired ();
			}
		}

		private void RaiseBackupFailed()
		{
			backupFailed?.Invoke ();
		}

		private void RaiseRestartRequired()
		{
			restartRequired?.Invoke ();
		}
		#endregion
	}

	#endregion
}
