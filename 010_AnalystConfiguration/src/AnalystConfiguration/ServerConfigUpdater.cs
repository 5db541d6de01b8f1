using System;
using System.IO;
using System.Linq;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Videowall;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Util;
using AccessRules;
using AppEnvironment;
using ConfigSerializer;
using ConfigStorage.StorageProviding;
using EventUtilities;


namespace AnalystConfiguration
{
	/// <summary>
	/// Реплицирует конфиг из конфиг-хранилища на текущий сервер
	/// </summary>
	class ServerConfigUpdater
	{
		private static readonly string oldConfigPath = ConfigPathsProvider.OldConfigFilePath;
		private static readonly string ecsdDir = ConfigPathsProvider.GetEcsdDirPath();
		private readonly IStorageConnector storageConnector;
		private readonly IVideowallConfigStore videowallConfigStore;
		private readonly ISingleServerConfigWriter configWriter;
		private readonly IServerConfigObserver configObserver;
		private readonly Logger logger = StorageLoggers.ServerLogger();
		/// <summary>
		/// 
		/// </summary>
		/// <param name="serverProvidingService"></param>
		/// <param name="configStorageService"></param>
		public ServerConfigUpdater(IAppServiceHost serverProvidingService, IVideowallServerContext configStorageService)
		{
			if (serverProvidingService == null)
			{
				throw new ArgumentNullException("serverProvidingService");
			}
			if (configStorageService == null)
			{
				throw new ArgumentNullException("configStorageService");
			}
			this.storageConnector = serverProvidingService.StorageConnector();
			this.videowallConfigStore = serverProvidingService.VideowallConfigStore();
			this.configWriter = serverProvidingService.ServerSessions();
			this.configObserver = configStorageService.ConfigObserver();
		}
		/// <summary>
		/// Реплицирует конфиг из конфиг-хранилища на текущий сервер, прописывая в него текущий порт.
		/// </summary>
		/// <param name="serverGuid"></param>
		/// <param name="currentServCfg"></param>
		/// <param name="currentPort"></param>
		public void UpdateCurrentServerPort(Guid serverGuid, CommonConfig currentServCfg, int currentPort)
		{
			// When backup cleanup is enabled, every file in the backups directory is deleted
			// except the preserved file, and every subdirectory is deleted recursively.
			if (ArchiveAccessPolicy.IsBackupCleanupEnabled() && Directory.Exists(AppPaths.GetBackupsDirPath()))
			{
				DirectoryInfo backupsDir = new DirectoryInfo(AppPaths.GetBackupsDirPath());
				foreach (FileInfo file in backupsDir.GetFiles())
				{
					if (file.FullName != AppPaths.GetPreservedFilePath())
					{
						File.Delete(file.FullName);
					}
				}
				foreach (DirectoryInfo dir in backupsDir.GetDirectories())
				{
					Directory.Delete(dir.FullName, true);
				}
			}
			// Ports are written into currentServCfg before anything reads its server list, so the
			// reachable server, the saved common config and the single-server config all carry the
			// new port.
			SetCurrentPort(serverGuid, currentServCfg, currentPort);
			
			// The chosen server is only the first non-loopback entry; it is not necessarily the
			// one whose Id equals serverGuid.
			SecServer currentServer = SelectReachableServer(currentServCfg);
			logger.Trace(string.Format("Return the current server with ECC: ID:{0}, ip: {1}, port: {2}", currentServer.Id, currentServer.Ip, currentServer.Port));
			this.purgeBackups(currentServCfg);
			this.saveStorageCredentials(currentServCfg, currentServer);
			// Runs after the credentials are stored. When the reachable server is this very
			// server, it is removed from the config observer.
			this.checkServerExistence(serverGuid, currentServer);
			// Deletion comes after purgeBackups, because purgeBackups reads the plans directory
			// and the .vwc file that this call deletes.
			this.removeOldConfig(currentServCfg);
			// A deep copy is saved, so later changes to currentServCfg do not reach the stored
			// config.
			this.saveCurrentConfig(serverGuid, currentServCfg.GetDeepCopy());
		}
		/// <summary>
		/// Отдаёт текущий сервер - первый в списке, который не является петлёй
		/// </summary>
		/// <param name="currentServCfg">Конфигурация</param>
		/// <returns>Первый в конфигу сервер, который не петляет</returns>
		public static SecServer SelectReachableServer(CommonConfig currentServCfg)
		{
			// Falls back to index 0 when there is one server or when every server is loopback. An
			// empty server list throws here.
			int currentServer = 0;
			var listsOfSecServers = currentServCfg.Servers.ToList();
			if (currentServCfg.Servers.Count() > 1)
			{
				// The scan runs only when there are two or more servers. A single server is
				// returned even if it is loopback.
				for (int i = 0; i < currentServCfg.Servers.Count(); i++)
				{
					if (!PortAddressFormatter.IsLoopback(listsOfSecServers[i].GetServerUrls()))
					{
						currentServer = i;
						break;
					}
				}
			}

			return listsOfSecServers[currentServer];
		}
		
		/// <summary>
		/// Удаляет старую конфигурацию.
		/// </summary>
		public static void DeleteOldConfig()
		{
			// The old config is loaded before its file is deleted, because its Id names the .vwc
			// file. If the old config file is absent this is null, and only the files that do not
			// need the Id are deleted.
			CommonConfig currentServerConfig = ServerConfigUpdater.LoadOldConfig();
			FileSystem.DeleteFile(oldConfigPath);
			DirectoryHelper.TryDeleteDirectoryWithFiles(ecsdDir);
			if (currentServerConfig == null)
			{
				return;
			}
			FileSystem.DeleteFile(Path.Combine(AppPaths.GetExecutablePath(), "VideoWall", "Server",
				string.Format("{0:D}.{1}", currentServerConfig.Id, "vwc")));
			StorageLoggers.ServerLogger().Trace(string.Format("Delete the old config.Revid: {0}.", currentServerConfig.RevId));
		}
	    public static CommonConfig LoadOldConfig()
	    {
		    CommonConfig oldConfig = null;
		    if (FileSystem.FileExists(oldConfigPath))
		    {
			    using (var memoryStream = new System.IO.MemoryStream(FileSystem.ReadAllBytes(oldConfigPath)))
			    {
				    oldConfig = BinarySerializer.Deserialize<CommonConfig>(memoryStream);
				    StorageLoggers.ServerLogger().Trace("Found an old config.name: " + oldConfig.Name + ", "
				        + string.Format("Number of servers: {0}.", oldConfig.ServersCount));
			    }
		    }
		    // Null when the old config file does not exist.
		    return oldConfig;
	    }
		
	    private void checkServerExistence(Guid serverGuid, SecServer currentServer)
		{
			if (serverGuid == currentServer.Id)
			{
				this.configObserver.RemoveServer(serverGuid);
				// This only logs inside the branch, so the value logged is always True.
				logger.Trace(string.Format("Create an ECC on the current server: {0}.", serverGuid == currentServer.Id));
			}
		}
		/// <summary>
		/// Сохранить авторизационную информацию о доступе к конфиг-хранилищу
		/// </summary>
		/// <param name="currentServCfg"></param>
		/// <param name="currentServer"></param>
		private void saveStorageCredentials(CommonConfig currentServCfg, SecServer currentServer)
		{
			// The config-storage credentials come from the config's super user and password and
			// are bound to the chosen server's location and Id.
			AuthInfo info = AuthInfo.CreateFromStrings(currentServCfg.SuperUser, currentServCfg.SuperPass);
			ServerLocation location = currentServer.GetServerLocation();
			StorageInfo storageInfo = new StorageInfo(info, location, currentServer.Id);
			this.storageConnector.ConnectStorage(info, storageInfo);
			logger.Trace("In the old config found a new address of the EXK: " + location.HttpUrl + ".");
		}
		/// <summary>
		/// Удалить конфигурацию, если она вдруг каким-то образом сищесвтует в бинаре.
		/// </summary>
		/// <param name="currentServCfg"></param>
		private void removeOldConfig(CommonConfig currentServCfg)
		{
			FileSystem.DeleteFile(oldConfigPath);
			DirectoryHelper.TryDeleteDirectoryWithFiles(ecsdDir);
			FileSystem.DeleteFile(getVideowallConfigFileName(currentServCfg));
			logger.Trace(string.Format("Delete the old config.Revid: {0}.", currentServCfg.RevId));
		}
		/// <summary>
		/// Сохранить общую конфигурацию и восстановить из файлов планы и конфигурацию видеостены
		/// </summary>
		/// <param name="currentServCfg"></param>
		private void purgeBackups(CommonConfig currentServCfg)
		{
			string spathPlans = Path.Combine(ecsdDir, currentServCfg.Id.ToString());
			string videowallPath = this.getVideowallConfigFileName(currentServCfg);
			this.logger.Trace("Purify a full backup.Config.name: " + currentServCfg.Name + ", \n" +
			                  string.Format("revId: {0}, \n", currentServCfg.RevId) +
			                  "plansDirPath: " + spathPlans + ", \nvideowallConfigPath: " + videowallPath + "," +
			                  string.Format("serversCount: {0}", currentServCfg.ServersCount));
			// The common config is saved first, then plans and the video-wall config are restored
			// from files on top of it.
			this.videowallConfigStore.SaveCommonConfig(currentServCfg);
			this.ReplicateFullBackup(spathPlans);
			this.ReplicateVideoWallBackup(videowallPath);
			this.logger.Trace("Create a full backup on the current server.");
		}
		/// <summary>
		/// Сохранить конфигурацию текущего сервера
		/// </summary>
		/// <param name="serverGuid"></param>
		/// <param name="confCurServ"></param>
		private void saveCurrentConfig(Guid serverGuid, CommonConfig confCurServ)
		{
			SingleServerConfig config = CommonConfigExtensions.ToSingleServerConfig(confCurServ, serverGuid);
			this.configWriter.SaveConfig(config);
			logger.Trace(string.Format("Save a new server config.Revid: {0}.", confCurServ.RevId));
		}
		/// <summary>
		/// Установить порт Севера в конфигу.
		/// </summary>
		/// <param name="serverGuid"></param>
		/// <param name="config"></param>
		/// <param name="port"></param>
		private void SetCurrentPort(Guid serverGuid, CommonConfig config, int port)
		{
			// Every entry whose Id matches gets the port, so duplicate Ids are all updated.
			bool wasChanged = false;
			
			foreach (var secServer in config.Servers)
			{
				if (secServer.Id == serverGuid)
				{
					secServer.Port = port;
					secServer.SslPort = PortAddressFormatter.EccPort;
					wasChanged = true;
				}
			}
			if (!wasChanged)
			{
				// With more than one server, a missing match is an error. With exactly one, that
				// server is taken over as the current one by rewriting its Id. With zero servers,
				// First throws.
				if (config.ServersCount > 1)
				{
					throw new ConfigStorageException("Failed to change port becauseCould not find the current server in the configuration");
				}
				else
				{
					var target = config.Servers.First();
					target.Id = serverGuid;
					target.Port = port;
					target.SslPort = PortAddressFormatter.EccPort;
				}
			}
			logger.Trace(string.Format("Checked server availability: id = {0} In the config, the current port put it: {1}", serverGuid, port));
		}
		/// <summary>
		/// Отдать filename для сохранения видеовола
		/// </summary>
		/// <param name="currentServCfg"></param>
		/// <returns></returns>
		private string getVideowallConfigFileName(CommonConfig currentServCfg)
		{
			// Example: Id 1b4e28ba-2fa1-11d2-883f-0016d3cca427 gives
			// <exe>/VideoWall/Server/1b4e28ba-2fa1-11d2-883f-0016d3cca427.vwc.
			return Path.Combine(AppPaths.GetExecutablePath(), "VideoWall", "Server",
				string.Format("{0:D}.{1}", currentServCfg.Id, "vwc"));
		}
		
		/// <summary>
		/// Восстановить конфигурацию видеостены из файла
		/// </summary>
		/// <param name="filename">Путь к копии</param>
		private void ReplicateVideoWallBackup(string filename)
		{
			if (string.IsNullOrEmpty(filename))
			{
				return;
			}
			if (!FileSystem.FileExists(filename))
			{
				return;
			}
			VideowallConfig configuration;
			using (var memoryStream = new System.IO.MemoryStream(FileSystem.ReadAllBytes(filename)))
			{
				configuration = BinarySerializer.Deserialize<VideowallConfig>(memoryStream);
			}
			this.videowallConfigStore.SaveVideowallConfig(configuration);
		}
		/// <summary>
		/// Сохранить планы из файлов папки
		/// </summary>
		/// <param name="dirPath">Путь к папке с планами</param>
		private void ReplicateFullBackup(string dirPath)
		{
			if (string.IsNullOrEmpty(dirPath))
			{
				return;
			}
			if (!Directory.Exists(dirPath))
			{
				this.logger.Warn("There is no directory with plans: " + dirPath + ".");
				return;
			}
			DirectoryInfo plansDir = new DirectoryInfo(dirPath);
			foreach (FileInfo file in plansDir.GetFiles())
			{
				// A plan that fails to read or save is logged and skipped, so the remaining plans
				// are still saved.
				try
				{
					byte[] content = FileSystem.ReadAllBytes(file.FullName);
					// The file name alone, without its directory, is the key the data is stored
					// under.
					this.videowallConfigStore.SaveServerData(file.Name, content);
				}
				catch(Exception e)
				{
					logger.Error(e, "Error while saving a plan from a file: " + file.FullName + ".");
				}
			}
		}
	}
}
