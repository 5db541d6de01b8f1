/*
 * Holds request processors for server administration: applying server settings, unblocking the
 * server, streaming the client update file, listing archive-capable drives and sending a zipped
 * copy of the server logs. Each processor checks its request in _ValidateRequestSafe, which
 * returns an exception to reject the request or null to accept it. The streamed processors put
 * their output on a DataQueue that is also assigned to queueReader. They take part through the
 * _Initialize, _PrepareDataForSending, _WorkDone and _Release hooks. Some of these processors keep
 * fields that validation fills in and later steps read, so validation has to run first for them.
 */
using AppPaths = ServerCore.AppPaths;
namespace RequestProcessors {
	using Gardalor;
	using Gardalor.Config;
	using Gardalor.ClientServer;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Gardalor.Security;
	using System.IO;
	using Gardalor.DateTimeUtility;
	using Gardalor.ServerServices;
	using Gardalor.ServerServices.HttpAnalyticsBackend;
	using System.Threading;
	using Macroscop;
	using System.Net;
	using System.Runtime.InteropServices;
	using Gardalor.Util;
	using Gardalor.RealTimeFrameProviding;
	using Gardalor.Controllers;
	using ArchiveChannel;
	using Gardalor.Controllers.IpCameras;
	using Common.Enumerators;
	using Common.Class;
	using Common.Entities.Channel;
	using MacroscopSdk;
	using Common.Entities.Archive;
	using ServerCore;

	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = true, CanExecuteWhenIncorrectState = true)]
	public class ApplyServerSettingsProcessor : RequestProcessor<ApplyServerSettingsRequest> {

		#region Fields

		private readonly RequestContext requestContext;

		private readonly IAuthorizator authorizator;

		private readonly ServerStateProvider serverState;

		/// <summary>
		/// Gives access to the stored server settings: GetSettings during validation and
		/// SaveSettings as the last step of applying.
		/// </summary>
		private readonly ApiClientFactory settingsStore;

		private readonly IEventPublisher eventPublisher;

		private readonly CertificateService certificateService;


		/// <summary>
		/// Read from the store in _ValidateRequestSafe and read again in ProcessRequestInternal and
		/// PublishCertificateChanged, so those methods depend on validation having run for the same
		/// request.
		/// </summary>
		private ServerSettings currentSettings;

		/// <summary>
		/// Taken from the request during validation; ProcessRequestInternal changes its certificate
		/// and then saves it.
		/// </summary>
		private ServerSettings newSettings;

		#endregion


		public ApplyServerSettingsProcessor(
			RequestContext requestContext,
			IAuthorizator authorizator,
			ServerStateProvider serverState,
			ApiClientFactory settingsStore,
			IEventPublisher eventPublisher,
			CertificateService certificateService) {
			this.requestContext = requestContext;
			this.authorizator = authorizator;
			this.serverState = serverState;
			this.settingsStore = settingsStore;
			this.eventPublisher = eventPublisher;
			this.certificateService = certificateService;
		}


		#region Public Methods

		public override string ToString() {
			return "ApplyServerSettingsRequestProcessor";
		}

		#endregion


		#region Protected Methods

		protected override Exception _ValidateRequestSafe(ApplyServerSettingsRequest request) {
			// The stored settings are loaded before the null check on the request, so the field is
			// filled even when the request is rejected.
			currentSettings = settingsStore.GetSettings();
			newSettings = request.ServerSettings;

			ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Apply server settings: Initialization.");

			if(newSettings == null)
				return new ServerRequestErrorException(ErrorMessages.ServerSettingsErrors.bSvWOVTBMA2());

			// Configuration rights or super-user authentication are enough, but an empty Login is
			// rejected in every case.
			bool canConfigure = authorizator.CanConfigure(request.AuthInfo) || authorizator.AuthenticateSuperUser(request.AuthInfo);
			if(String.IsNullOrEmpty(request.Login) || !canConfigure) {
				ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Apply server settings: Authorization error.");
				return new ServerRequestErrorException(ErrorMessages.ErrorMessages.GetNotAllowedText());
			}

			// Every archive drive in the new settings must pass all checks; the first one that
			// fails ends validation with an error naming that drive.
			foreach(ArchiveDriveSettings ads in newSettings.archiveDrivesList) {
				ArchiveDriveSettings ads1 = ads;

				// Both limits are in megabytes and must be at least 1000; for example, a
				// MaxArchiveSize of 999 is rejected even when the disk is large.
				if(ads1.MaxArchiveSize < 1000) {
					ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of server settings: " +
						String.Format("Maximum archive size is incorrect for disk {0}." +
						"The size should not be less {1} MB.", ads.DriveName, 1000));
					return new ServerRequestErrorException(
						String.Format(ErrorMessages.ServerSettingsErrors.b1RWOhKIy68(), ads.DriveName, 1000));
				}

				if(ads1.MinFreeSpace < 1000) {
					ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of server settings: " +
						String.Format("Incorrectly set minimum free disk space {0}." +
						"The size should not be less {1} MB.", ads.DriveName, 1000));
					return new ServerRequestErrorException(
						String.Format(ErrorMessages.ServerSettingsErrors.NebWOUC9VP7(), ads.DriveName, 1000));
				}

				// When the enumerator returns null for this drive name, the readiness and
				// disk-size checks are skipped and only the 1000 MB minimums apply.
				DriveInfo di = requestContext.GetDriveEnumerator().GetDriveInfo(ads.DriveName);
				if(di != null) {
					if(!di.IsReady) {
						ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of Server Settings: It was not possible to apply the settings, " +
							"because the problems with the archive disk (" + ads.DriveName + "), the disc is not available.");
						return new ServerRequestErrorException(ErrorMessages.ServerSettingsErrors.cyUWOKEpvQD() + " " + ads.DriveName);
					}

					// Converts bytes to megabytes by dividing twice by 1024; a disk of
					// 536,870,912,000 bytes gives 512,000 MB.
					int diskSizeMb = (int)(di.TotalSize / 1024 / 1024);
					// A value below zero is only logged, with the raw byte total, and validation
					// goes on.
					if(diskSizeMb < 0) {
						ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of server settings:" +
							String.Format("Disk {0} : d.TotalSize = {1} p.", ads.DriveName, di.TotalSize));
					}

					// The diskSizeMb > 0 condition means a size of zero or less turns off both
					// upper-bound checks. With a 512,000 MB disk, a MaxArchiveSize of 600,000 is
					// rejected.
					if(ads1.MaxArchiveSize > diskSizeMb && diskSizeMb > 0) {
						ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of server settings:" +
							String.Format("Maximum archive size is incorrect for disk {0}." +
							"Size should not be more {1} MB.", ads.DriveName, diskSizeMb));
						return new ServerRequestErrorException(
							String.Format(ErrorMessages.ServerSettingsErrors.qXkWO4sLr79(), ads.DriveName, diskSizeMb));
					}

					if(ads1.MinFreeSpace > diskSizeMb && diskSizeMb > 0) {
						ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of server settings:" +
							String.Format("Incorrectly set minimum free disk space {0}." +
							"Size should not be more {1} MB.", ads.DriveName, diskSizeMb));
						return new ServerRequestErrorException(
							String.Format(ErrorMessages.ServerSettingsErrors.kwIWOttNbT5(), ads.DriveName, diskSizeMb));
					}


				}
			}

			// Rejects the request when the stored settings have a version id that differs from the
			// one the client sent. This stops a client that edited an older copy from overwriting
			// newer stored settings.
			if(currentSettings != null && (currentSettings.VersionId != Guid.Empty) && (request.ServerSettings != null) && (currentSettings.VersionId != request.ServerSettings.VersionId)) {

				ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of server settings:" +
					"Missing versions, try to apply outdated configuration.");
				return new ServerRequestErrorException(ErrorMessages.ServerSettingsErrors.yvpWOyu2Nhn());
			}

			// An equal or higher schema version is accepted; only a lower one than the server's
			// schema for ServerSettings is rejected.
			if(request.ServerSettingsSchemaVersion < ServerCore.SettingsSchemaVersions.GetSchemaVersion(typeof(ServerSettings))) {
				ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of server settings:" +
					"Missing the versions of the scheme, an attempt to apply a configuration with an outdated scheme. You need to check the version of the configurator.");
				return new ServerRequestErrorException(ErrorMessages.ServerSettingsErrors.crKWvlncUl2());
			}

			// Network drives present in the stored settings but missing from the new ones count as
			// removed. If the stored settings have networkDrives {Z, Y} and the new ones have {Z},
			// Y is removed. That is refused when any stored archive drive has a DriveName equal to
			// Y's DriveLetter. The comparison is plain string equality.
			if(currentSettings != null) {
				HashSet<string> newDrivesId = new HashSet<string>(newSettings.networkDrives.Select(drive => drive.DriveLetter));
				IEnumerable<NetworkDriveSettings> driveIdToRemove = currentSettings.networkDrives.Where(drive => !newDrivesId.Contains(drive.DriveLetter));

				foreach(NetworkDriveSettings driveIdToRemovecs in driveIdToRemove) {
					NetworkDriveSettings cs = driveIdToRemovecs;
					int archiveCount = currentSettings.archiveDrivesList.Count(d => d.DriveName == cs.DriveLetter);
					if(archiveCount > 0)
						return new ServerRequestNetworkDiskUsedException(ErrorMessages.ServerSettingsErrors.TCnWvd80JxZ());
				}
			}

			ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of server settings: initialization completed successfully.");
			return null;
		}

		protected override void ProcessRequestInternal(ApplyServerSettingsRequest request) {
			// A server in WatchDog state is unblocked before anything else, so the settings are
			// applied to an unblocked server.
			if(serverState.GetState() == ServerStates.WatchDog) {
				ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Unlock server before applying server settings");
				ServerCoreAccessor.UnblockServer();
			}

			ActionLog.Write(this, "New server settings are applied.");

			ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Application of server settings: launched.");

			// The apply event is created and published before the certificate is prepared and
			// before the settings are saved.
			CoreEvent e = CoreEvent.CreateSystemEvent(new ServerConfigApplyEvent(ClientData.KYi3fsycUEY),
				EventInitiatorFactory.MYCgUZDTBf(SystemInitiatorTypes.Server)); //Создаем системное событие о применении конфигурации сервера

			eventPublisher.PublishEvent(e);

			//Сервер должен обработать сам свое значение, а не принимать с клиента
			SslCertificate currentCertificate = PrepareCertificate(newSettings.SslCertificate);

			//Опубликуем событие о изменении сертификата
			PublishCertificateChanged(currentCertificate);

			// The certificate prepared by the server replaces the one the client sent before
			// anything is saved.
			newSettings.SslCertificate = currentCertificate;

			// Uses the same removal rule as validation, which has already made sure no removed
			// drive is still used by a stored archive drive.
			RemoveDeletedNetworkDrives(currentSettings.networkDrives, newSettings.networkDrives);

			// Saving is the final step, after the certificate and the network drives have been
			// handled.
			settingsStore.SaveSettings(newSettings);

		}
		#endregion


		#region Private Methods

		/// <summary>
		/// Works out which network drives were removed in the same way as validation, by
		/// DriveLetter set difference from old to new. Each removed drive is passed to the drive
		/// enumerator.
		/// </summary>
		private void RemoveDeletedNetworkDrives(List<NetworkDriveSettings> oldConfig, List<NetworkDriveSettings> newConfig) {
			HashSet<string> newDrivesId = new HashSet<string>(newConfig.Select(drive => drive.DriveLetter));
			IEnumerable<NetworkDriveSettings> driveIdToRemove = oldConfig.Where(drive => !newDrivesId.Contains(drive.DriveLetter));

			DriveEnumerator ndm = requestContext.GetDriveEnumerator();
			foreach(NetworkDriveSettings nds in driveIdToRemove) {
				ndm.Kcp5HromU7m(nds);
			}
		}

		/// <summary>
		/// Three cases. A certificate carrying Data is looked up through the certificate service. A
		/// certificate of type None is rebuilt from its DefaultInfo, which is used for both info
		/// arguments, with null data. Any other value, null included, is returned unchanged.
		/// </summary>
		private SslCertificate PrepareCertificate(SslCertificate cert) {

			if(cert?.Data != null) // Если сертификат загрузили, то достаточно использовать его описательную часть (при повторной загрузке, приходит описательная часть, с данными null)
			{
				return certificateService.GetStoredCertificate(cert);
			}
			else if(cert != null && cert.Type == CertificateType.None) {
				CertificateInfo info = cert.DefaultInfo;
				return new SslCertificate(CertificateType.None, info, info, null);
			}

			return cert;
		}

		/// <summary>
		/// Publishes a certificate-changed event only when the certificate name differs from the
		/// one in the stored settings loaded during validation. A certificate with the same name
		/// produces no event.
		/// </summary>
		private void PublishCertificateChanged(SslCertificate newCert) {
			if(currentSettings.SslCertificate?.Info?.Name != newCert?.Info?.Name) { // this server's default settings keep no certificate

				SslCertificateChangedEvent rawEvent = new SslCertificateChangedEvent(Environment.MachineName, newCert.Info.Name);
				string nam = String.Empty;

				// The display name goes into the initiator only for external users; otherwise an
				// empty string is passed.
				if(User.IsExternal)
					nam = User.DisplayName;

				UserInitiator initiator = new UserInitiator(User.Id, ClientData.KYi3fsycUEY, "", 0, nam);

				CoreEvent certChangedEvent = CoreEvent.CreateSystemEvent(rawEvent, initiator);
				eventPublisher.PublishEvent(certChangedEvent);
			}
		}
		#endregion


	}


	[RequestProcessorRegInfo(NeedAuth = false, NeedConfig = false, NeedLicense = true, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
	public class UnblockServerProcessor : RequestProcessor<UnblockServerRequest> {

		private readonly EventLogger eventLogger;

		public UnblockServerProcessor(EventLogger eventLogger) {
			this.eventLogger = eventLogger;
		}


		#region Public Methods

		public override string ToString() {
			return "UnblockServerRequestProcessor";
		}

		#endregion


		#region Protected Methods

		/// <summary>
		/// Unblocks the server, logs both steps, and then writes event 12 to the event logger.
		/// </summary>
		protected override void ProcessRequestInternal(UnblockServerRequest request) {
			ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Unlock server: running.");

			ServerCoreAccessor.UnblockServer();

			ApplyConfigsLogHost.applyConfigsLog.VeK570Na9GU("Unlock Server: Restart the program.");

			eventLogger.LogEvent(12,
				"unblock server");
		}


		#endregion

	}




	[RequestProcessorRegInfo(NeedAuth = false, NeedConfig = false, NeedLicense = false, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
	class DownloadUpdateProcessor : StreamedRequestProcessor<DownloadUpdateRequest, FileChunk> {

		#region Fields

		/// <summary>
		/// Byte position of the next chunk in the file; it is recorded in each FileChunk before it
		/// is advanced.
		/// </summary>
		private int offset;

		private byte[] buffer;

		/// <summary>
		/// Set only in _ValidateRequestSafe from the requested update type; _Initialize opens it,
		/// so validation has to run before initialization.
		/// </summary>
		private string filePath;

		private FileStream fileStream;

		private readonly DataQueue<FileChunk> chunkQueue;

		private const int ChunkSize = 128 * 1024;

		private bool workDone;

		#endregion


		public override string ToString() {
			return "DownloadUpdateRequestProcessor";
		}

		/// <summary>
		/// The chunk queue is created with 2, MaxSentObjects is 2, and the queue also serves as the
		/// queueReader the base class reads from.
		/// </summary>
		public DownloadUpdateProcessor() {
			chunkQueue = new DataQueue<FileChunk>(2);
			queueReader = chunkQueue;
			MaxSentObjects = 2;
		}


		protected override void _Initialize(DownloadUpdateRequest request) {
			// Opened read-only with FileShare.Read, so other readers of the same file are allowed.
			// An empty file is rejected right away.
			fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
			if(fileStream.Length < 1)
				throw new GardalorException("The file size is zero.");

			// A single 128 KiB buffer is reused for every read.
			buffer = new byte[ChunkSize];
		}

		protected override void _PrepareDataForSending(DownloadUpdateRequest request) {
			// Each call sends at most one chunk. A 307,200-byte file gives chunks at offsets 0,
			// 131,072 and 262,144, of 131,072, 131,072 and 45,056 bytes. The next read returns 0
			// and sets workDone.
			int bytesRead = fileStream.Read(buffer, 0, ChunkSize);
			if(bytesRead == 0) {
				workDone = true;
				return;
			}

			// The bytes are copied into an array of exactly the read size because the shared
			// buffer is overwritten on the next call.
			byte[] chunk = new byte[bytesRead];
			Buffer.BlockCopy(buffer, 0, chunk, 0, bytesRead);
			FileChunk fragment = new FileChunk { Chunk = chunk, FileSize = fileStream.Length, Offset = offset };
			offset += bytesRead;

			chunkQueue.Enqueue(fragment);
		}

		protected override bool _WorkDone {
			get {
				return workDone;
			}
		}

		protected override void _Release() {
			fileStream?.Close();
		}

		protected override Exception _ValidateRequestSafe(DownloadUpdateRequest request) {
			filePath = ClientUpdateInfo.GetUpdateFilePath(request.UpdateType);
			if(String.IsNullOrEmpty(filePath))
				return new ServerRequestErrorException(ErrorMessages.ErrorMessages.EiZozuempRT());

			return null;
		}
	}


	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
	class DrivesInfoProcessor : StreamedRequestProcessor<DrivesInfoRequest, List<ArchiveDriveInfo>> {

		#region Fields

		private readonly RequestContext2 accessValidator;

		private readonly DriveEnumerator driveEnumerator;

		private DataQueue<List<ArchiveDriveInfo>> drivesQueue;

		private bool workDone;


		#endregion


		public override string ToString() {
			return "DrivesInfoRequestProcessor";
		}

		/// <summary>
		/// The drive enumerator is taken from the request context once; the queue is created with 1
		/// and MaxSentObjects is 1, since only one list is ever sent.
		/// </summary>
		public DrivesInfoProcessor(RequestContext requestContext, RequestContext2 accessValidator) {
			drivesQueue = new DataQueue<List<ArchiveDriveInfo>>(1);

			driveEnumerator = requestContext.GetDriveEnumerator();
			this.accessValidator = accessValidator;
			MaxSentObjects = 1;
			queueReader = drivesQueue;
		}

		protected override void _Initialize(DrivesInfoRequest request) {
		}

		/// <summary>
		/// Builds the whole drive list in one pass, enqueues it and sets workDone, so the stream
		/// ends after that single list.
		/// </summary>
		protected override void _PrepareDataForSending(DrivesInfoRequest request) {
			List<ArchiveDriveInfo> list = new List<ArchiveDriveInfo>();
			foreach(DriveInfo d in driveEnumerator.GetAvailableDrives()) {
				// Drives that fail the readiness check are left out of the list, not reported with
				// zero sizes.
				if(DriveReadiness.IsReady(d, 60000)) //если диска нет, то ничего не вернётся
				{
					// Sizes are given in whole megabytes; a drive of 1,099,511,627,776 bytes is
					// reported as 1,048,576.
					ArchiveDriveInfo adi = new ArchiveDriveInfo {
						Name = d.Name,
						TotalSize = (int)(d.TotalSize / 1024 / 1024), //кладём размер в мегабайтах
						FreeSpace = (int)(d.TotalFreeSpace / 1024 / 1024),
						DriveType = d.DriveType
					};
					list.Add(adi);
				}
			}
			drivesQueue.Enqueue(list);

			workDone = true;
		}

		protected override bool _WorkDone {
			get {
				return workDone;
			}
		}

		protected override void _Release() {
			drivesQueue = null;
		}

		protected override Exception _ValidateRequestSafe(DrivesInfoRequest request) {
			// Authorization is delegated fully to RequestContext2; its result is returned as the
			// validation result.
			return accessValidator.CheckAuthorization(request, ClientData);
		}
	}



	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
	class GetLogsProcessor : StreamedRequestProcessor<GetLogsRequest, object> {

		#region Поля

		private readonly IAuthorizator authorizator;

		private readonly RequestContext requestContext;

		private DataQueue<object> dataQueue;

		private ThreadWrapper workerThread;

		/// <summary>
		/// Guards status and workerThread, which both the worker thread and the sending code use.
		/// </summary>
		private readonly object syncRoot;

		#endregion


		#region Состояние отсылки данных

		/// <summary>
		/// Written by the worker thread under syncRoot and read under the same lock in _WorkDone;
		/// it moves to InProcess, then to Done or Error.
		/// </summary>
		private GetLogsRequest.Status status;

		/// <summary>
		/// Выполнение работы завершилось неудачей, обязательно проверять
		/// перед отсылкой закадрового объекта.
		/// </summary>
		private volatile bool failed;

		/// <summary>
		/// Все данные по запросу уже отосланы.
		/// </summary>
		private bool allSent;

		/// <summary>
		/// Файл с Zip-архивом логов открыт на чтение
		/// </summary>
		private FileStream logsFile;

		#endregion

		#region Методы

		public override string ToString() {
			return "GetLogsRequestProcessor";
		}

		public GetLogsProcessor(IAuthorizator authorizator, RequestContext requestContext) {
			syncRoot = new object();
			this.authorizator = authorizator;
			this.requestContext = requestContext;
			MaxSentObjects = 5; //5-кратное значение chunk на почти полную (за исключением последнего) загрузку канала отсыла
			dataQueue = new DataQueue<object>(32);
			queueReader = dataQueue;
		}

		/// <summary>
		/// Runs on the worker thread and packs the log directory into a zip at a fixed name in the
		/// temp folder. Success sets Done and returns early. Any exception is logged and falls
		/// through to set Error.
		/// </summary>
		private void CollectLogs(ThreadArgs args) {
			try {
				CancellationToken cancellationToken = args.CancellationToken;

				lock(syncRoot) {
					status = GetLogsRequest.Status.InProcess;
				}

				string logsTemporaryFile = Path.Combine(Path.GetTempPath(), "MacroscopLogs.zip");
				if(File.Exists(logsTemporaryFile)) {
					// На предыдущем запросе файл не был удален, значит что-то пошло не так
					// Пробуем почистить временный архив
					File.Delete(logsTemporaryFile);
				}

				try {
					if(cancellationToken.IsCancellationRequested)
						return;
	
					// Cancellation is checked only once, before packing starts; the packing call
					// itself receives no token.
					requestContext.CreatePackageArchiver().PackFolder(AppPaths.GetLogDirectory(), logsTemporaryFile);

					lock(syncRoot) {
						status = GetLogsRequest.Status.Done;
					}
					return;

				}
				catch(Exception ex2) {
					LoggerFactory.LogError(ex2, "nvr38dssd84845");
				}
			}
			catch(Exception ex1) {
				LoggerFactory.LogError(ex1, "nvr3884845");
			}

			lock(syncRoot) {
				status = GetLogsRequest.Status.Error;
			}
		}

		private void StartWorker() {
			try {
				lock(syncRoot) {
					// Created under syncRoot so that StopWorker sees either no thread or the
					// complete wrapper.
					workerThread = ThreadWrapper.Run(CollectLogs, "Logs Sending Thread");
				}
			}
			catch(Exception ex) {
				LoggerFactory.LogError(ex, "");
			}
		}

		/// <summary>
		/// Takes the thread out of the field under the lock and stops it outside the lock, so a
		/// second call finds null and does nothing.
		/// </summary>
		private void StopWorker() {
			try {
				ThreadWrapper w;
				lock(syncRoot) {
					w = workerThread;
					workerThread = null;
				}

				w?.InterruptAndStop();
			}
			catch(Exception ex) {
				LoggerFactory.LogError(ex, "");
			}
		}

		/// <summary>
		/// The finalizer also stops the worker in case _Release never runs.
		/// </summary>
		~GetLogsProcessor() {
			StopWorker();
		}

		protected override void _Initialize(GetLogsRequest request) {
			StartWorker();
		}

		/// <summary>
		/// Nothing is prepared here; all queueing takes place in the _WorkDone getter.
		/// </summary>
		protected override void _PrepareDataForSending(GetLogsRequest request) {
		}

		/// <summary>
		/// Each read of this property advances the transfer. While the zip is not ready it waits
		/// 100 ms and enqueues the current status as a progress item. Once an Error status has been
		/// seen, failed stays set and later reads only report whether the queue is empty.
		/// </summary>
		protected override bool _WorkDone {
			get {

				if(!failed && !allSent) {

					GetLogsRequest.Status currentStatus;
					lock(syncRoot) {
						currentStatus = status;
					}

					if(currentStatus == GetLogsRequest.Status.Error)
						failed = true;

					if(currentStatus != GetLogsRequest.Status.Done) {
						Thread.Sleep(100);
						dataQueue.Enqueue(currentStatus);

						return dataQueue.Count <= 0;
					}

					// Открыть файл на чтение, если ещё не открыт
					if(logsFile == null)
						logsFile = new FileStream(Path.Combine(Path.GetTempPath(), "MacroscopLogs.zip"), FileMode.Open, FileAccess.Read);

					const int bufferLen = 256 * 1024;
					// The position before the read becomes the packet's offset. A 614,400-byte zip
					// gives packets at 0, 262,144 and 524,288, and the last one, of 90,112 bytes,
					// is marked as all sent because the position then equals the length.
					long currentData = logsFile.Position;

					byte[] preChunk = new byte[bufferLen];
					int readBytes = logsFile.Read(preChunk, 0, bufferLen);

					byte[] chunk = null;
					// An empty read leaves chunk null and still queues one final packet with
					// allSent set.
					if(readBytes > 0) {
						chunk = new byte[readBytes];
						Buffer.BlockCopy(preChunk, 0, chunk, 0, readBytes);
					} else {
						// Данных для передачи нет
						allSent = true;
					}

					if(logsFile.Position == logsFile.Length) {
						// Файл прочитан до конца - передаваемые данные уже получены
						allSent = true;
					}

					// Сформировать пакет и добавить в очередь
					GetLogsRequest.Packet p = new GetLogsRequest.Packet(currentData, allSent, chunk);
					dataQueue.Enqueue(p);
				}

				return dataQueue.Count <= 0;
			}
		}

		/// <summary>
		/// The queue is dropped, the zip is closed and the worker is stopped; the temporary zip is
		/// not deleted here.
		/// </summary>
		protected override void _Release() {
			dataQueue = null;
			logsFile?.Close();
			logsFile = null;
			StopWorker();
		}

		protected override Exception _ValidateRequestSafe(GetLogsRequest request) {

			// The edition check comes before any credentials are checked, so an edition without
			// log support rejects every caller.
			if(!MacroscopEditionCapabilities.IsSupportGetLogs(MacroscopEditionCapabilities.GetCurrentServerEdition()))
				return new Exception("Getting logs is not supported.");

			if(authorizator.CanConfigure(AuthInfo) || authorizator.AuthenticateSuperUser(AuthInfo))
				return null;

			// Системный администратор может обращаться к серверу без авторизации в сети.
			// Для него проверяется доступ лишь на соответствие пароля.
			// Т.к. у системного администратора в этом же запросе выполняются две проверки: логина и пароля,
			// то проверять анти-флуд только в случае если логин верный, но не верный пароль
			CheckAntiFloodWhenIncorrectLoginOrPassword();
			// Any caller that reaches this line is refused with the processor's type name as the
			// message.
			return new ServerAccessDeniedException(GetType().Name);
		}

		#endregion
	}
}
