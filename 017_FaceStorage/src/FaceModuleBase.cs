/*
 * Runs face recognition for one video channel as a remote task module. StartModule builds the
 * engine, face processor, storage session, cache and index processor, then connects both command
 * runners to them. ProcessFrame checks engine, cache and replication state on each frame and finds
 * face indexes. On worker servers it forwards them as a notify event; otherwise it hands them to
 * the index processor. Commands arrive through ExecuteCommand and run on the thread pool with a
 * bounded wait, while instance flags keep some status events from repeating on every frame.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Analysis;
using Gardalor.Analysis.FaceRecognition;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ScheduledReports;
using FaceRecognition;
using FaceRecognition.Commands;
using FaceRecognition.Commands.ExternalFaceCommands;
using FaceRecognition.Events;
using FaceRecognition.Settings;
using ModelInvokers;

namespace FaceStorage
{
	[ArchiveQueries.RemoteTaskModule]
	public abstract class FaceModuleBase : ArchiveQueries.RemoteTaskBase, IScheduledReportGenerator
	{
		private readonly IExternalFaceCommandRunner _externalCommandRunner;
		private readonly IFaceCommandRunner _commandRunner;
		private FrameRateMonitor _frameRateMonitor;
		private readonly Stopwatch _sw;
		private FaceDataAdapter _faceDataAdapter;
		private FirebirdFaceStorage _faceStorage;
		private FaceCache _faceCache;
		private IFaceProcessor _faceProcessor;
		private FaceIndexProcessor _faceIndexProcessor;
		private bool _disposed;
		/// <summary>
		/// Set once NnEngineInitializedEvent has been raised, so later frames with the Initialized
		/// flag do not raise it again.
		/// </summary>
		private bool _nnEngineReady;
		/// <summary>
		/// Becomes true when CacheLoadedEvent is raised, so that event fires at most once per
		/// instance.
		/// </summary>
		private bool _cacheOnStartLoaded;
		/// <summary>
		/// False after a database load error event; CheckEngineStatus then raises the fixed event
		/// once when the error clears and sets it back to true.
		/// </summary>
		private bool _fdbErrorFire;
		private bool _isReplicated;
		private IFaceRecognitionEngine _sdkService;
		private ScheduledReportGenerator _reportGenerator;
		private IVisitorReportBuilder _reportBuilder;
		private Guid _setId;
		private string _channelDbId;
		private bool _enabled;

		/// <summary>
		/// Called first in StartModule; the result is kept in _sdkService, supplies the processor,
		/// storage context and report builder, and is disposed in Dispose.
		/// </summary>
		protected abstract IFaceRecognitionEngine CreateEngineFactory();

		protected abstract string GetSdkDirectoryName();

		/// <summary>
		/// The name needs a dot, because GetReplicatedDatabaseFolder inserts text before its first
		/// dot.
		/// </summary>
		protected abstract string GetDbFileName();

		protected abstract void ApplyGeneralSettings(GeneralSettings general);

		/// <summary>
		/// Plays the same role for replication errors that _fdbErrorFire plays for database load
		/// errors, starting as true.
		/// </summary>
		private bool _replicationErrorFire = true;

		#region ctors

		protected FaceModuleBase()
		{
			_commandRunner = new FaceCommandHandler();
			_externalCommandRunner = new ExternalFaceCommandHandler();
			_sw = new Stopwatch();
			_disposed = false;
			_nnEngineReady = false;
			_cacheOnStartLoaded = false;
			_fdbErrorFire = true;
			// The module starts enabled; the flag is passed to both runners when they are
			// configured and to every ProcessFaceIndex call.
			SetEnabled(true);
		}

		#endregion

		#region RemoteTaskBase

		/// <inheritdoc />
		public IScheduledReportCapability Capability => new FaceRecognitionSupport.FaceScheduledReportCapability();

		public bool GetEnabled()
		{
			return _enabled;
		}

		public void SetEnabled(bool enabled)
		{
			_enabled = enabled;
		}

		/// <inheritdoc />
		public override ArchiveQueries.PluginSettings ProcessChannelUpdate(Guid channelId, ArchiveQueries.MacroscopChannel channel, ArchiveQueries.PluginSettings settings)
		{
			return settings;
		}

		/// <inheritdoc />
		public override void StartModule(Guid channelId, ArchiveQueries.EngineOptions options, ArchiveQueries.MacroscopChannelTaskSettings settings)
		{
			try
			{
				// In a 32-bit process the method returns before anything is built, so every
				// component field stays null.
				if (!Environment.Is64BitProcess)
				{
					Diagnostics2.ErrorLogger.LogImportant(
						"FaceRecognition module was launched in a non-x64 process, the module will not be started");
					return;
				}
				Id = settings.General.TaskId;
				var serviceSettings = settings.ModuleSettings;
				var faceSettings = new FaceSettings();
				var shouldDispose = false;
				IFaceIndex faceIndex = null;
				IFaceIndexMapper indexMapper = null;
				// The inner catch logs a setup failure and sets shouldDispose. The finally still
				// configures both runners with whatever was built, passing null for any step that
				// did not run.
				try
				{
					try
					{
						_sdkService = CreateEngineFactory();

						string path = ComposeSdkPath(_sdkService);
						Diagnostics2.ErrorLogger.LogDebug($"SDK Path: {path}");

						// Falls back to the engine's source image settings when the stored channel
						// settings are not of the face type.
						faceSettings.ChannelSettings = serviceSettings.ChannelSettings as FaceRecognition.Settings.ChannelSettings ?? _sdkService.GetSourceImage();
						faceSettings.GeneralSettings = serviceSettings.GeneralSettings as GeneralSettings ?? new GeneralSettings();
						ApplyGeneralSettings(faceSettings.GeneralSettings);

						_sdkService.Initialize(channelId, path, faceSettings, options);

						// Must follow Initialize, since it asks the engine for its command
						// context.
						InitializeNeuralNetwork();
						indexMapper = _sdkService.GetIndexMapper();
						// Worker servers stop here and keep only the engine and face processor.
						// Storage, cache, index processor and report parts stay null, which is why
						// later methods check the role before using them.
						if (GetServerRole() == ServerRole.Worker)
							return;

						var generalSettings = faceSettings.GeneralSettings;
						_channelDbId = ((ChannelSettings)faceSettings.ChannelSettings).DbId;
						var faceDbPath = GetFaceDbPath(generalSettings);
						var databaseConfig = options.GetConfig().GetDatabaseConfig(ArchiveDatabaseType.Face);
						var fdbSettings = GetFdbSettings(generalSettings, databaseConfig);

						_setId = _sdkService.SessionId;
						// Storage and cache come from process-wide registries keyed by session id,
						// database path and channel database id. Dispose releases the pool entry
						// with the same session and channel ids.
						_faceStorage = (FirebirdFaceStorage)SessionPool.Instance().GetStorage(_setId, faceDbPath, _channelDbId, fdbSettings, _commandRunner, _externalCommandRunner);
						_faceCache = (FaceCache)SessionCacheRegistry.GetInstance().GetOrCreate(_setId, faceDbPath, _channelDbId, _sdkService, _faceStorage, fdbSettings);

						_faceCache.ReadyChanged += ProcessFdbInitError;

						_faceCache.SynchronizingChanged += RaiseFdbLoadErrorFixed;

						_faceDataAdapter = new FaceDataAdapter(_faceCache, _faceStorage, options.GetArchiveDatabase());

						faceIndex = _faceCache.GetFaceIndex();

						var faceDebugger = _sdkService.GetStorageContext();
						// The setting is a percentage turned into a fraction, e.g. 75 becomes
						// 0.75.
						var threshold = ((ChannelSettings)faceSettings.ChannelSettings).UnknownFaceThreshold / 100f;
						var recognizeCovered = ((ChannelSettings)faceSettings.ChannelSettings).RecognizeCoveredFaces;
						var recognizeRotated = ((ChannelSettings)faceSettings.ChannelSettings).RecognizeRotatedFaces;
						// The null-conditional chain leaves tzi null when remote channel
						// information is unavailable.
						var tzi = options.GetRemoteChannelInformation()?.GetChannelInfo()?.FindTimeZoneById(channelId);
						var camera = options.GetConfig().FindChannel(channelId);

						_faceIndexProcessor = new FaceIndexProcessor(
							faceIndex,
							indexMapper,
							_faceDataAdapter,
							faceDebugger,
							OnRawEvent,
							threshold,
							tzi,
							camera,
							recognizeCovered,
							recognizeRotated);

						_reportGenerator = new ScheduledReportGenerator(
							options.GetArchiveDatabase(),
							_faceDataAdapter,
							channelId,
							_setId
						);
						_reportBuilder = _sdkService.CreateReportBuilder(options.GetArchiveDatabase(), indexMapper, faceIndex);
					}
					catch (Exception e)
					{
						Diagnostics2.ErrorLogger.LogException(e, "Failed to initialize Face Recognition module");
						shouldDispose = true;
					}
				}
				finally
				{
					// This also runs after the worker return and after a failed setup, so both
					// runners always get configured.
					_commandRunner.Configure(faceSettings.ChannelSettings as ChannelSettings, indexMapper, faceIndex, OnRawEvent, _faceDataAdapter, _reportBuilder, _faceIndexProcessor, _setId, GetEnabled());
					_externalCommandRunner.Configure(faceSettings.ChannelSettings as ChannelSettings, indexMapper, faceIndex, OnRawEvent, _faceDataAdapter, _reportBuilder, _faceIndexProcessor, _setId, GetEnabled());

					if (shouldDispose)
						_commandRunner.Start();
					// Created in the finally, so it exists for worker servers too.
					_frameRateMonitor = new FrameRateMonitor(channelId, DateTime.UtcNow);
				}
			}
			catch (OutOfMemoryException)
			{
				// Out-of-memory is rethrown; any other exception is logged and swallowed so
				// startup failure does not reach the host.
				throw;
			}
			catch (Exception e)
			{
				Diagnostics2.ErrorLogger.LogException(e, "Failed to complete Face Recognition initialization");
			}
		}

		protected bool IsRecognizerReady()
		{
			return _faceCache.IsTransactionOpen();
		}

		protected Diagnostics2.CacheOptions GetFaceDatabase()
		{
			return _faceStorage.GetSettings();
		}

		/// <summary>
		/// Gets the fdb settings for the local and the replicated database.
		/// </summary>
		private Diagnostics2.CacheOptions GetFdbSettings(GeneralSettings fdbGeneralSettings, DatabaseConfig databaseConfig)
		{
			// The local location uses the folder from GetDatabaseFolder. The remote one takes
			// address, port and credentials from the archive database config and forces
			// IsDedicated to false.
			var localSettings = new Diagnostics2.DatabaseLocation(GetDatabaseFolder(fdbGeneralSettings), fdbGeneralSettings, databaseConfig);
			var remoteDirectory = GetReplicatedDatabaseFolder(fdbGeneralSettings);
			var remote = new GeneralSettings
			{
				IpAddress = databaseConfig.Ip,
				Port = databaseConfig.Port,
				Password = databaseConfig.Password,
				User = databaseConfig.User,
				IsDedicated = false
			};
			var remoteSettings = new Diagnostics2.DatabaseLocation(remoteDirectory, remote, databaseConfig);
			return new Diagnostics2.CacheOptions(localSettings, remoteSettings);
		}

		/// <summary>
		/// Invokes events relating to cache state of db
		/// </summary>
		private void ProcessFdbInitError()
		{
			// Called on ReadyChanged. An auto-commit cache with no open transaction counts as a
			// load error; any other state raises the fixed event.
			if (_faceCache.IsAutoCommit() && !_faceCache.IsTransactionOpen())
			{
				OnRawEvent(new FdbLoadErrorEvent(), false);
				_fdbErrorFire = false;
			}
			else
			{
				OnRawEvent(new FdbLoadErrorFixedEvent(), false);
				_fdbErrorFire = false;
			}
		}

		/// <summary>
		/// Invokes events relating to cache state of db
		/// </summary>
		protected virtual void RaiseFdbLoadErrorFixed()
		{
			OnRawEvent(new FdbLoadErrorFixedEvent(), false);
		}

		/// <inheritdoc />
		public override void ProcessFrame(ArchiveQueries.FaceTemplate frame, ArchiveQueries.FrameInfo frameInfo, ArchiveQueries.TaskContext data)
		{
			try
			{
				// Timing covers detection and the rects event and is recorded in the monitor only
				// when faces were found; empty frames only let it report when its window elapses.
				_sw.Start();
				if (!CheckEngineStatus()) return;
				var indexies = _faceProcessor.FindMatchingIndexes(frame);
				// Raised for every frame that passes the status check, with an empty list when no
				// face is found.
				var rectsEvent = new FaceRectsUpdatedEvent(indexies.Select(indexWithInfo => indexWithInfo.FaceRect).ToList());
				OnRawEvent(rectsEvent, false);
				_sw.Stop();
				if (indexies.Count > 0)
					_frameRateMonitor.RecordFrame(frame.GetTimestamp(), _sw.Elapsed.TotalMilliseconds);
				else
					_frameRateMonitor.ReportIfWindowElapsed(frame.GetTimestamp());
				_sw.Reset();
				// A worker sends found indexes onward as a notify event with a fresh id and UTC
				// time. ExecuteCommand turns such an event, arriving inside a
				// ProcessEventFromVideoAnalyticsServerCommand, into a ProcessFaceIndexiesCommand.
				if (GetServerRole() == ServerRole.Worker)
				{
					if (indexies.Count == 0)
						return;
					var e = new FaceDetectedIndexiesNotifyEvent(indexies, frame.GetTimestamp(), Guid.NewGuid(), DateTime.UtcNow);
					OnRawEvent(e, false);
					return;
				}
				_faceIndexProcessor.ProcessFaceIndex(frame.GetTimestamp(), indexies, GetEnabled());
			}
			catch (Exception e)
			{
				Diagnostics2.ErrorLogger.LogException(e, "Error trying to process a frame");
			}
		}


		/// <inheritdoc />
		public override object ExecuteCommand(object command)
		{
			// Face commands are handled first and a wrapped raw event is converted next. Anything
			// else, including wrapped events of other types, yields null.
			if (command is FaceCommand faceCommand)
				return ProcessFaceCommand(faceCommand);

			if (command is ProcessEventFromVideoAnalyticsServerCommand processEventFromVideoAnalyticsServerCommand)
				command = GetExternalFaceCommand(processEventFromVideoAnalyticsServerCommand.RawEvent);

			if (command is ExternalFaceCommand externalFaceCommand)
				return ProcessExternalFaceCommand(externalFaceCommand);
			return null;
		}

		private ExternalFaceCommand GetExternalFaceCommand(RawEvent rawEvent)
		{
			if (rawEvent is FaceDetectedIndexiesNotifyEvent processed)
				return new ProcessFaceIndexiesCommand(processed);
			return null;
		}

		/// <inheritdoc />
		public override object IsLicensed()
		{
			var val = LicenseValidator.SelfTester.CheckFaceLicense(Guid.Parse("74C3C7B3-21CC-440D-9AE4-8A041EADC240"));
			// The result is returned boxed as a nullable bool.
			return new bool?(val);
		}

		/// <inheritdoc />
		public override void Dispose()
		{
			try
			{
				// Repeated calls return at once, so teardown runs only one time.
				if (_disposed) return;
				_disposed = true;

				if (GetServerRole() != ServerRole.Worker && _faceCache != null)
				{
					_faceCache.ReadyChanged -= ProcessFdbInitError;
					_faceCache.SynchronizingChanged -= RaiseFdbLoadErrorFixed;
				}
				if (_faceCache != null)
				{
					_faceCache.ReadyChanged -= ProcessFdbInitError;
					_faceCache.SynchronizingChanged -= RaiseFdbLoadErrorFixed;
				}
				// Releases the pool entry taken in StartModule, using the same session and channel
				// database ids.
				SessionPool.Instance().Release(_setId, _channelDbId);
				_faceProcessor?.Dispose();
				_sdkService?.Dispose();
				GC.Collect();
				GC.SuppressFinalize(this);
			}
			catch (Exception e)
			{
				Diagnostics2.ErrorLogger.LogException(e, string.Empty);
			}
		}

		/// <inheritdoc />
		public async Task<IScheduledReportResult> GenerateReportAsync(IScheduledReportSettings settings, CancellationToken token)
		{
			// Workers never build a report generator, so they return null.
			if (GetServerRole() == ServerRole.Worker)
				return null;
			return await _reportGenerator.GenerateAsync(settings, token);
		}
		#endregion

		public string GetDatabaseFolder(GeneralSettings settings)
		{
			var faceDbDir = GetFaceDbDirectory(settings.IsDedicated, settings.OSType);
			var dbFileName = GetDbFileName();
			var faceDbName = FdbFolderNameWithPreffix(dbFileName);

			return Path.Combine(faceDbDir, faceDbName);
		}

		/// <summary>
		/// A dedicated database uses a fixed per-OS root, and an unknown OS throws. Otherwise the
		/// folder is the SDK path.
		/// </summary>
		private string GetFaceDbDirectory(bool isAnotherSDS, OSType os)
		{
			string faceDbDir;
			if (isAnotherSDS)
			{
				switch (os)
				{
					case OSType.Windows:
						faceDbDir = "c:\\";
						break;
					case OSType.Linux:
						faceDbDir = "/opt/RemoteFaceDb/";
						break;
					default:
						throw new ArgumentOutOfRangeException("Face DB resolve failed. Unknown OS.");
				}
			}
			else
			{
				faceDbDir = ComposeSdkPath(_sdkService);
			}

			return faceDbDir;
		}

		protected string GetReplicatedDatabaseFolder(GeneralSettings settings)
		{
			// The replicated copy always lives under the SDK path, whatever IsDedicated says.
			string faceDbDir = GetFaceDbDirectory(false, settings.OSType);
			var dbFileName = GetDbFileName();
			var dotIndex = dbFileName.IndexOf('.');
			// For example "faces.fdb" becomes "facesREPLICATED.fdb", then "7_facesREPLICATED.fdb"
			// when the channel database id is "7".
			var replicatedName = dbFileName.Insert(dotIndex, "REPLICATED");
			replicatedName = FdbFolderNameWithPreffix(replicatedName);
			return Path.Combine(faceDbDir, replicatedName);
		}

		/// <summary>
		/// Returns false, so the frame is skipped, when the module is disposed, has no processor,
		/// failed to initialize or is still initializing; every other path returns true. Events are
		/// raised for each state on the way.
		/// </summary>
		protected virtual bool CheckEngineStatus()
		{
			if (_disposed) return false;
			
			if (_faceProcessor == null)
			{
				OnRawEvent(new NnEngineNotInitializedEvent(), false);
				return false;
			}
			
			StatusCodes code = _faceProcessor.GetStatus();
			if (code.HasFlag(StatusCodes.InitializeFail))
			{
				OnRawEvent(new NnEngineInitializeFailedEvent(), false);
				return false;
			}

			if (code.HasFlag(StatusCodes.Initializing))
			{
				OnRawEvent(new NnEngineInitializingEvent(), false);
				return false;
			}
			if (!_nnEngineReady && code.HasFlag(StatusCodes.Initialized))
			{
				OnRawEvent(new NnEngineInitializedEvent(), false);
				_nnEngineReady = true;
			}

			var isOpenCL = _setId == Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613");
			if (code.HasFlag(StatusCodes.GpuError) && isOpenCL)
				OnRawEvent(new GpuNotWorkingEvent(), false);

			// Workers return before the cache and storage checks because those objects are null
			// there.
			if (GetServerRole() == ServerRole.Worker) return true;

			// While loading is stuck the error event is raised on every frame; the first frame
			// after it clears raises the fixed event once.
			if (IsCacheFdbInifinityLoading())
			{
				OnRawEvent(new FdbLoadErrorEvent(), false);
				_fdbErrorFire = false;
			}
			else
			{
				if (!_fdbErrorFire)
				{
					OnRawEvent(new FdbLoadErrorFixedEvent(), false);
					_fdbErrorFire = true;
				}

				// With storage running, replication state is reported before cache state;
				// otherwise only cache state is reported.
				if (_faceStorage.IsRunning())
				{
					ReplicationStateProcess();
					return true;
				}
				else
				{
					CacheStateProcess();
					return true;
				}
			}
			return true;
		}

		private bool IsCacheFdbInifinityLoading()
		{
			var loadTotalCache = _faceCache.IsTransactionOpen();
			// True when the cache is in auto-commit, or running storage has pending updates, and
			// no transaction is open yet.
			return IsFdbReplicated() && !loadTotalCache;
		}
		private bool IsFdbReplicated()
		{
			var isBroken = _faceCache.IsAutoCommit();
			if (_faceStorage.IsRunning())
			{
				var replicationSession = _faceStorage.GetSession();
				return isBroken || replicationSession.GetHasPendingUpdates();
			}

			return isBroken;
		}
		private void ReplicationStateProcess()
		{
			var replicationSession = _faceStorage.GetSession();
			// With only deletes pending it raises the replicating event on each call and returns
			// early, so cache state is not reported that frame.
			if (replicationSession.HasPendingDeletesOnly())
			{
				OnRawEvent(new StorageReplicatingEvent(), false);
				return;
			}
			else if (replicationSession.GetHasPendingUpdates())
			{
				OnRawEvent(new StorageReplicationErrorEvent(), false);
				_replicationErrorFire = false;
			}
			else
			{
				if (!_replicationErrorFire)
				{
					OnRawEvent(new StorageReplicationErrorFixedEvent(), false);
					_replicationErrorFire = true;
				}
			}

			// StorageReplicatedEvent is raised once per instance, the first time this point is
			// reached.
			if (!_isReplicated)
			{
				OnRawEvent(new StorageReplicatedEvent(), false);
				_isReplicated = true;
			}

			CacheStateProcess(); 
		}
		private void CacheStateProcess()
		{
			// Until a transaction opens, each frame raises a loading event carrying the storage's
			// current load; after that the loaded event fires once.
			if (!_faceCache.IsTransactionOpen())
			{
				OnRawEvent(new CacheLoadingEvent(_faceStorage.GetLoad()), false);
			}
			else
			{
				if (!_cacheOnStartLoaded)
				{
					OnRawEvent(new CacheLoadedEvent(), false);
					_cacheOnStartLoaded = true;
				}
			}
		}

		private string GetFaceDbPath(GeneralSettings settings)
		{
			var databaseFolder = GetDatabaseFolder(settings);
			if (!settings.IsDedicated)
				return databaseFolder;
			return settings.IpAddress + ":" + databaseFolder;
		}

		private string FdbFolderNameWithPreffix(string fdbFolderName)
		{
			// With no channel database id, the name is returned unchanged.
			if (string.IsNullOrEmpty(_channelDbId))
				return fdbFolderName;
			var str = _channelDbId + "_" + fdbFolderName;
			return str;
		}

		private string ComposeSdkPath(IFaceRecognitionEngine sdk)
		{
			// The same /opt-based path is built on every OS, ending in the subclass's SDK
			// directory name.
			return Path.Combine(Path.Combine("/opt", "MacroscopFace"), GetSdkDirectoryName());
		}

		private object ProcessFaceCommand(FaceCommand command)
		{
			var task = Task.Run(() => _commandRunner.RunCommandAsync(command, _faceProcessor));
			// Face commands may wait up to 300,000 ms (five minutes) and then throw
			// TimeoutException; external commands get 60,000 ms.
			if (!task.Wait(300000))
				throw new TimeoutException("Face->ProcessFaceCommand");
			return task.Result;
		}

		private object ProcessExternalFaceCommand(ExternalFaceCommand command)
		{
			var task = Task.Run(() => _externalCommandRunner.RunExternalCommandAsync(command, _faceProcessor));
			if (!task.Wait(60_000))
				throw new TimeoutException("Face->ProcessExternalFaceCommand");
			return task.Result;
		}

		private void InitializeNeuralNetwork()
		{
			try
			{
				// The SelfTest role uses EmptyFaceStore instead of the engine's context. A null
				// context raises the not-initialized event and starts the command runner, and an
				// exception falls back to EmptyFaceStore.
				_faceProcessor = GetServerRole() != ServerRole.SelfTest ? _sdkService.GetCommandContext() : new EmptyFaceStore();

				if (_faceProcessor == null)
				{
					OnRawEvent(new NnEngineNotInitializedEvent(), false);
					_commandRunner.Start();
				}
			}
			catch (Exception e)
			{
				Diagnostics2.ErrorLogger.LogException(e, "Error when creating the FaceProcessor. Creating the EmptyFaceProcessor.");
				_faceProcessor = new EmptyFaceStore();
			}
		}
	}
}
