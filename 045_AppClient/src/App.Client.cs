/*
 * Hosts the server as a system service, wires its modules, and keeps its configuration files
 * backed up and migrated. ServerService builds the service description from an instance name file.
 * RootModule pulls in ServerModule, which registers the server's sub-modules and singletons in a
 * fixed order. ConfigBackupService gathers the config file lists and one backup root per eligible
 * archive drive, then runs a ConfigBackupWriter for each root with a shared timestamp; each writer
 * prunes old backups before writing a new one. ConfigsMoveHelper copies and moves config files
 * from ServerPaths.AJKFXxmHKG into ServerPaths.lJsewmvXQ9(), the same directory the backup copies
 * as its config directory. The remaining small classes run a periodic forced garbage collection,
 * report a fixed installation type and, when a marker file exists, hold memory on purpose.
 */
extern alias a010;
using System.Linq;
using System.ServiceProcess;
using AppServices;

namespace App.Client
{
    /// <summary>
    /// Service description whose name is settled in the constructor. The base starts with an empty
    /// name and SetName replaces it, so the serviceName passed in is used only when no instance
    /// name is found.
    /// </summary>
    internal sealed class ServerService : ServiceProcessDescription
    {
        public ServerService(string serviceName) : base(string.Empty)
        {
            // When the instance name file yields text, that text becomes the name, display name
            // and description alike. Otherwise the caller's serviceName is the name, and the
            // display name and description get a fixed label.
            string instanceName = ReadInstanceName();
            if (!string.IsNullOrEmpty(instanceName))
            {
                SetName(instanceName);
                SetDisplayName(instanceName);
                SetDescription(instanceName);
            }
            else
            {
                SetName(serviceName);
                SetDisplayName("Galsavel");
                SetDescription("Galsavel");
            }

            O44bWCHJ52(true);
            // Set after the naming, so the service is described as one that starts automatically
            // with the system.
            SetStartMode(ServiceStartMode.Automatic);
        }

        /// <summary>
        /// Returns the first line of the instance name file, trimmed, or null. A missing file, an
        /// empty file (ReadLine gives null) or any read error gives null. A line of only spaces
        /// trims to an empty string, which the constructor treats like null through IsNullOrEmpty.
        /// Only the first line is read; anything after it is ignored.
        /// </summary>
        private static string ReadInstanceName()
        {
            try 
            {
                if (System.IO.File.Exists(ServerPaths.instanceNameFilePath))
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(ServerPaths.instanceNameFilePath, System.Text.Encoding.UTF8))
                    {
                        return reader.ReadLine()?.Trim();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The error is logged, not rethrown, so an unreadable file falls back to the
                // default service name instead of failing service construction.
                Logger.LogException(ex, "");
            }
            return null;
        }
    }
}

namespace App.Client
{
    using aXDAXIdGllOaXcuGlAAu;
    using oAkm3FPZJFOXFVf5ytbQ;

    // ----- Providers --------------------
    public class RootModule : HostModule
    {
        /// <summary>
        /// Root of the module tree: ServerModule brings in the other modules.
        /// </summary>
        public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
        {
            modules. AddModule<ServerModule>();
        }

        public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
        {
            // Registers a ready-made instance, so whatever resolves
            // AppServices.InstallationTypeProvider gets the Application type through the
            // InstallationTypeProvider class further down.
            services. AddInstance<AppServices.InstallationTypeProvider>(
                new InstallationTypeProvider(MelteRo.InstallationTypes.Application));
        }
    }

    /// <summary>
    /// Lists the server's sub-modules and binds its core services. Sub-modules are added in the
    /// order written, and the notes between them mark where that order matters.
    /// </summary>
    public class ServerModule : HostModule
    {
        public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
        {
            modules. AddModule<uG1WVC26tHWLmX2cSCg>();
            modules. AddModule<iLbEgb2jcXJMaFn92eK>();
            modules. AddModule<NhprtY2cdnHbllxvtmC>();
            modules. AddModule<pT7juP24v0bwEIl7ll7>();
            modules. AddModule<dpRF1D2bdaexTwXGRro>();
            modules. AddModule<z9ikhc2g5gZfU42AFLw>();
            modules. AddModule<FaNtcV2Ic0v07ZeiYow>();
            modules. AddModule<F18aJbdKIYGkm6u0auxU>();
            modules. AddModule<oAkm3FPZJFOXFVf5ytbQ.GEcvYUP5HFkgpLsCOEZC>();
            modules. AddModule<Gardalor.ConfigStorageModule>();
            modules. AddModule<KrqlRL2rW5LyjLQNuwK>();
            modules. AddModule<Gardalor.Config.CommonConfigModule<CommonConfigController>>();
            modules. AddModule<Vhs8PW2LAaqjUB1hE4E>();
            modules. AddModule<BFHKdT2Cfv4fKJmYRpl>();
            modules. AddModule<i84qjD2y0q1A1ArdYbf>();
            modules. AddModule<zXHb8c1435ghDE49YK7>();
            modules. AddModule<UwX52s2t3ychfoKWABf>();
            modules. AddModule<H6bhrN1n68oUeGYEEJv>();
            modules. AddModule<jdV0JwdKXF8L7qAGX61G>();
            // The server parts' own modules: licensing (067), cloud peer connections (023), the
            // network front end (015), the config storage's HTTP/REST layer (010), the Linux
            // platform layer (022) and the plug-ins (045).
            modules. AddModule<App.Licensing.LicensingModule>();
            // The real-time core (040): the channels controller, the channel analysers, the info channel.
            modules. AddModule<App.Secrets.RealTimeFrameModule>();
            modules. AddModule<LinuxPlatformModule>();
            modules. AddModule<PeerConnectionManagement.ServiceRegistrationModule>();
            modules. AddModule<Gardalor.NetworkServer.WebApiServerModule>();
            // The plug-ins' REST handlers: /api paths none of the server's own routes takes (ahead of 010's /api processor).
            modules. AddModule<App.Client.PluginLoading.PluginRestModule>();
            // Reached through the a010 extern alias declared at the top, which selects the
            // referenced assembly that holds this AnalystConfiguration namespace.
            modules. AddModule<a010::AnalystConfiguration.MobilePushModule>();
            modules. AddModule<App.Client.PluginLoading.PluginsModule>();
            // The request layer (055): its services and every request processor of its assembly.
            modules. AddModule<RequestProcessors.AppServicesModule>();
            // The services the server core resolves that no other part registers (045 ServerCore).
            modules. AddModule<ServerCoreModule>();
            // The messenger bot (001), after the server core: its bot service replaces the core's config follower.
            modules. AddModule<SmartAssistantHandlers.MessengerBotModule>();
            // The interactive search (004): its analysis services and search request processors.
            modules. AddModule<CrossCameraGrouping.InteractiveSearchModuleRegistration>();
        }

        /// <summary>
        /// Binds contracts to implementations as singletons. Besides the container bindings, it
        /// sets the static CrossCameraGrouping.ArchiveHelper.CurrentArchiveHelper directly. That
        /// assignment happens whenever this method runs, not when a service is resolved.
        /// </summary>
        public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
        {
            // Held out: in no part, and nothing resolves it (README): services. AddSingleton<wL0fhdVSD29m1demo7U, n7eRbJVUSkhwe8Ln70a>();
            services. AddSingleton<IEnableable, ServerFlagHolder>();
            // ServerUpdater answers four contracts: a component, the update commands, and the
            // server core's update controller and info reader. Whether these resolve to one shared
            // object depends on how ModuleServiceRegistry handles repeated AddSingleton calls with
            // one implementation type.
            services. AddSingleton<ComponentBase, ServerUpdater>();
            services. AddSingleton<IUpdateCommands, ServerUpdater>();
            services. AddSingleton<ServerCore.ServerUpdateController, ServerUpdater>();   // 055's update requests
            services. AddSingleton<ServerCore.ServerUpdateInfoReader, ServerUpdater>();
            // Held out: in no part, and nothing resolves it (README): services. AddSingleton<irJeC1svt060FjfQqZ7, eEx0XdtZsrklec1pK4T>();
            services. AddSingleton<ManagedServiceBase, ServerStateManager>();
            services. AddSingleton<Gardalor.Config.IServerReserving, ChannelReservationManager>();
            services. AddSingleton<Gardalor.Config.ICommonConfigController, CommonConfigController>();
            services. AddSingleton<IWatchdogDevice, WatchdogService>();
            services. AddSingleton<RequestProcessors.IResourceSession, WatchdogResourceSession>();   // 055's watchdog stop/start (server install)
            services. AddSingleton<ExternalServices, ServerFacade>();
            services. AddSingleton<ServerEventBase, CoreEventRelay>();
            // ServerApplication is bound twice, as the wrapped command handler and as IServerCore.
            services. AddSingleton<WrappedCommandHandler, ServerApplication>();
            services. AddSingleton<IServerCore, ServerApplication>();
            // Held out: in no part, and nothing resolves it (README): services. AddSingleton<Abstractions.dw2uVmJhz1tJTsC1TIp0, fAWn8G31s1NQkF6Hl7SN>();
            // Held out: in no part, and nothing resolves it (README): services. AddSingleton<fqY52R67pmfHq4EgHU6, ruNDyK6sL3K5yBUBpQI>();
            // Held out: in no part, and nothing resolves it (README): services. AddSingleton<Abstractions.Q4JVbPJ7lJMTYvCGbYXW, fqZuZk3NAx0A5ctEmoSZ>();
            // Held out: in no part, and nothing resolves it (README): services. AddSingleton<fo8sLR3Bx31bFaSDDLqQ, iXGG0M3BkEK6kXK0pLSt>();
            // Held out: in no part, and nothing resolves it (README): services. AddSingleton<K3yssn3yNgOsOiekx0Ae, IIF91k31dVORPdDAhf1Q>();
            // Held out: in no part, and nothing resolves it (README): services. AddSingleton<AvRqg8hVGCNXjJbbnyG, nFt6tLhhtWhk9gAZhHM>();
            services. AddSingleton<ISystemInfoProvider, SystemInfoProvider>();
            services. AddSingleton<IChannelsManager, ChannelsManager>();
            // The archive the interactive search (004) reads its channels' footage ranges from.
            CrossCameraGrouping.ArchiveHelper.CurrentArchiveHelper = new App.Client.PluginLoading.InteractiveSearchArchive();
        }

        public override void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrator, ModuleRegistrationContext context)
        {
            // Held out: the processor is in no part (README): registrator.RegisterRequestProcessor<thOknLdhx8sIdclovncm>();
        }
    }
}

namespace App.Client
{
    /// <summary>
    /// Works out what to back up and where, then hands each destination to its own
    /// ConfigBackupWriter.
    /// </summary>
    internal class ConfigBackupService
    {
        /// <summary>
        /// Lock object that serializes BackupConfigs calls on this instance, so two backups don't
        /// interleave their pruning and writing.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Does nothing when settings is null, serverId is Guid.Empty or the archive drive list is
        /// null. The file lists and the config directory are built once and shared by every writer.
        /// The single backupTime gives every root a folder with the same time name.
        /// </summary>
        public void BackupConfigs(System.Guid serverId, Gardalor.Config.ServerSettings settings)
        {
            lock (syncRoot)
            {
                try
                {
                    if (settings != null && serverId != System.Guid.Empty)
                    {
                        if (settings.archiveDrivesList != null)
                        {
                            // Local time. The writer turns it into the folder name, and pruning
                            // later parses these names back.
                            System.DateTime backupTime = System.DateTime.Now;

                            System.Collections.Generic.List<string> serverConfigFiles = GetServerConfigFiles();
                            string configDirectory = GetConfigDirectory();
                            System.Collections.Generic.List<string> logicDriveConfigFiles = GetLogicDriveConfigFiles(settings);

                            // Each writer catches its own exceptions in Run, so a failing root
                            // doesn't stop the later ones. The outer catch covers errors while
                            // building the lists.
                            foreach (string backupRoot in GetBackupDirectories(settings))
                            {
                                var writer = new ConfigBackupWriter(
                                    backupTime, backupRoot, serverId, serverConfigFiles,
                                    logicDriveConfigFiles, configDirectory);
                                writer.Run();
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.LogException(ex, "arfdodfododfo");
                }
            }
            
        }

        /// <summary>
        /// The first root is always ServerPaths.bDoiuUwDld(). Each archive drive adds
        /// DriveName/Path/ConfigsBackups when its ArchiveLogicDrive.xml exists, its status is
        /// Normal and it is a fixed drive. For example, drive D:\ with path Archive gives
        /// D:\Archive\ConfigsBackups.
        /// </summary>
        private System.Collections.Generic.IEnumerable<string> GetBackupDirectories(Gardalor.Config.ServerSettings settings)
        {
            System.Collections.Generic.List<string> directories = new System.Collections.Generic.List<string>
            {
                ServerPaths.bDoiuUwDld()
            };

            foreach (var drive in settings.archiveDrivesList)
            {
                // A drive that throws while being checked is logged and skipped; the other drives
                // still count.
                try
                {
                    if (FileHelper.FileExists(System.IO.Path.Combine(System.IO.Path.Combine(
                                  drive.DriveName, drive.Path),
                              "ArchiveLogicDrive.xml")) &&
                        drive.DriveStatus == Gardalor.Config.ArchiveDriveStatus.Normal
                        && drive.DriveType == System.IO.DriveType.Fixed)
                    {
                        directories.Add(System.IO.Path.Combine(System.IO.Path.Combine(drive.DriveName,
                            drive.Path), "ConfigsBackups"));
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.LogException(ex, "sdfkddflsdfl");
                }
            }

            return directories;
        }

        /// <summary>
        /// Applies the same checks as GetBackupDirectories except the drive type. An archive drive
        /// that is not fixed still has its ArchiveLogicDrive.xml copied into every root, though it
        /// gets no backup folder of its own.
        /// </summary>
        private System.Collections.Generic.List<string> GetLogicDriveConfigFiles(Gardalor.Config.ServerSettings settings)
        {
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();

            foreach (var drive in settings.archiveDrivesList)
            {
                try
                {
                    string configFile = System.IO.Path.Combine(System.IO.Path.Combine(
                            drive.DriveName, drive.Path),
                        "ArchiveLogicDrive.xml");
                    if (FileHelper.FileExists(configFile) &&
                        drive.DriveStatus == Gardalor.Config.ArchiveDriveStatus.Normal)
                    {
                        result.Add(configFile);
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.LogException(ex, "sdfkddflsdfl");
                }
            }

            return result;
        }

        /// <summary>
        /// Eight config file paths, all taken from ServerPaths. Whether each exists is checked only
        /// at copy time, where missing ones are skipped.
        /// </summary>
        private System.Collections.Generic.List<string> GetServerConfigFiles()
        {
            return new System.Collections.Generic.List<string>(new[]
            {
                ServerPaths.vqYiTEvy6j(),
                ServerPaths.uPFiktfcCU(),
                ServerPaths.nKPiGAcQK2(),
                ServerPaths.cPkifSMB8v(),
                ServerPaths.j8BiJ72rUs(),
                ServerPaths.E2biAV2EWh(),
                ServerPaths.YCAioY5l29(),
                ServerPaths.fQCiPcGiKX()
            });
        }

        private string GetConfigDirectory()
        {
            return ServerPaths.lJsewmvXQ9();
        }
    }

    /// <summary>
    /// Writes one backup into one root. Its fields are set once in the constructor, and Run is the
    /// only public entry.
    /// </summary>
    internal class ConfigBackupWriter
    {
        /// <summary>
        /// Shared with the other writers of the same BackupConfigs call; it names the timestamp
        /// folder.
        /// </summary>
        private readonly System.DateTime backupTime;

        private readonly System.Guid serverId;

        private readonly string backupRoot;

        private readonly System.Collections.Generic.List<string> serverConfigFiles;

        private readonly System.Collections.Generic.List<string> logicDriveConfigFiles;

        private readonly string configDirectory;

        public ConfigBackupWriter(System.DateTime backupTime, string backupRoot, System.Guid serverId, System.Collections.Generic.List<string> serverConfigFiles,
            System.Collections.Generic.List<string> logicDriveConfigFiles, string configDirectory)
        {
            this.backupTime = backupTime;
            this.serverId = serverId;
            this.backupRoot = backupRoot;
            this.serverConfigFiles = serverConfigFiles;
            this.logicDriveConfigFiles = logicDriveConfigFiles;
            this.configDirectory = configDirectory;
        }

        // Запись резервной копии
        public void Run()
        {
            // The steps run in order. The root is created if needed. Old backups are pruned before
            // the new folder exists, so the new one is never counted or deleted. Server configs
            // and the config directory then go under ServerConfigs, and logic-drive configs under
            // LogicDrives, giving root/time/serverId/ServerConfigs and
            // root/time/serverId/LogicDrives. Any exception ends this root's run and is logged.
            try
            {
                // Если папка для резервных копий не существует - создадим
                if (!System.IO.Directory.Exists(backupRoot))
                    System.IO.Directory.CreateDirectory(backupRoot);

                // Если папка существует - выполним запись копий
                if (System.IO.Directory.Exists(backupRoot))
                {
                    // Удаляем устаревшие резервные копии
                    DeleteOldBackups();

                    // Создаем папку для конкретной резервной копии
                    string backupDirectory = CreateBackupDirectory();

                    // Создаем папку для файлов конфигурации серверной части
                    string serverConfigsDirectory = CreateServerConfigsDirectory(backupDirectory);

                    // Если папка создана - записываем резервные копии
                    if (System.IO.Directory.Exists(serverConfigsDirectory))
                    {
                        // Сохраняем конфигурацию серверной части
                        CopyServerConfigs(serverConfigsDirectory);

                        // Сохраняем содержимое каталога конфигурации
                        CopyConfigDirectory(serverConfigsDirectory);
                    }

                    // Если папка создана - записываем резервные копии
                    if (System.IO.Directory.Exists(backupDirectory))
                    {
                        // Сохраняем конфигурацию логических дисков
                        CopyLogicDriveConfigs(backupDirectory);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogException(ex, "An exception occured while writing backups");
            }
        }

        /// <summary>
        /// Reuses an existing ServerConfigs folder rather than failing.
        /// </summary>
        private string CreateServerConfigsDirectory(string backupDirectory)
        {
            // Полный путь подкаталога с файлами конфигурации
            string serverConfigsDirectory = System.IO.Path.Combine(backupDirectory, "ServerConfigs");

            // Если папка не существует - создадим
            if (!System.IO.Directory.Exists(serverConfigsDirectory))
                System.IO.Directory.CreateDirectory(serverConfigsDirectory);
            return serverConfigsDirectory;
        }

        // Возвращает полный путь создаваемой папки с резервными копиями
        private string CreateBackupDirectory()
        {
            string timeDirectory = System.IO.Path.Combine(backupRoot,
                backupTime.ToString(
                    "yyyy-MM-dd HH.mm.ss.fff", System.Globalization.CultureInfo.InvariantCulture));
            string backupDirectory = System.IO.Path.Combine(timeDirectory, serverId.ToString("N"));
            if (System.IO.Directory.Exists(backupDirectory))
                throw new System.Exception("Folder already exists, error in backup generator");
            System.IO.Directory.CreateDirectory(backupDirectory);
            return backupDirectory;
        }

        /// <summary>
        /// Записывает конфигурации логических дисков в подкаталог LogicDrives
        /// </summary>
        /// <param name="backupDirectory">Базовый путь созданной папки с резервными копиями</param>
        private void CopyLogicDriveConfigs(string backupDirectory)
        {
            // Нумерация нужна, на случай, когда список файлов в разных директориях отчасти одинаков.
            // Напр. по списку архивных логических дисков могут быть созданы конфигурационные файлы
            // с одинаковым именем и разными данными.
            int index = 0;

            // Перебираем файлы конфигураций логических дисков и сохраняем их в подкаталог папки резервных копий
            foreach (string configFile in logicDriveConfigFiles)
                try
                {
                    // Формируем путь к папке с файлами конфигурации
                    string logicDrivesDirectory = System.IO.Path.Combine(backupDirectory, "LogicDrives");

                    // Если папка не существует - создадим
                    if (!System.IO.Directory.Exists(logicDrivesDirectory))
                        System.IO.Directory.CreateDirectory(logicDrivesDirectory);

                    // Если папка создана - записываем файлы
                    if (System.IO.Directory.Exists(logicDrivesDirectory))
                    {
                        // The target name puts the list index before the extension: the first
                        // ArchiveLogicDrive.xml becomes ArchiveLogicDrive0.xml, the second
                        // ArchiveLogicDrive1.xml. Beside it, a .info file such as
                        // ArchiveLogicDrive0.xml.info holds the source path as UTF-8 text, so each
                        // copy can be matched to its drive. The .info file is written whether or
                        // not the source still exists.
                        if (
                            FileHelper.FileExists(configFile))
                            FileHelper.QOHePTffSV(configFile,
                                System.IO.Path.Combine(logicDrivesDirectory,
                                    System.IO.Path.GetFileNameWithoutExtension(configFile) +
                                    index.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                                    System.IO.Path.GetExtension(configFile)));

                        // путь файла
                        System.IO.File.WriteAllText(
                            System.IO.Path.Combine(logicDrivesDirectory,
                                System.IO.Path.GetFileNameWithoutExtension(configFile) +
                                index.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                                System.IO.Path.GetExtension(configFile) + ".info"), configFile,
                            System.Text.Encoding.UTF8);
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.LogException(ex, "backfspwpwpep");
                }
                finally
                {
                    // Incremented in finally, so the index follows the list position even after a
                    // failure and each file keeps a distinct number.
                    index++;
                }
        }

        /// <summary>
        /// Copies each existing file flat into ServerConfigs under its own file name. A missing
        /// file is skipped, and a failing one is logged without stopping the rest.
        /// </summary>
        private void CopyServerConfigs(string serverConfigsDirectory)
        {
            // Перебираем файлы конфигураций серверной части
            foreach (string configFile in serverConfigFiles)
                try
                {
                    // Получим имя файла
                    string path = System.IO.Path.GetFileName(configFile);
                    if (FileHelper.FileExists(configFile) && path != null)
                        // Скопируем файл в папку с резервными копиями
                        FileHelper.QOHePTffSV(configFile, System.IO.Path.Combine(serverConfigsDirectory, path));
                }
                catch (System.Exception ex)
                {
                    Logger.LogException(ex, "backfspwpwpep");
                }
        }

        /// <summary>
        /// Returns quietly when the config directory is absent. Otherwise it copies the whole tree
        /// into the same ServerConfigs folder that CopyServerConfigs filled just before.
        /// </summary>
        private void CopyConfigDirectory(string serverConfigsDirectory)
        {
            if (!System.IO.Directory.Exists(configDirectory))
                return;
            try
            {
                var sourceDirectory = new System.IO.DirectoryInfo(configDirectory);
                var destinationDirectory = new System.IO.DirectoryInfo(serverConfigsDirectory);

                // Копируем файлы 
                CopyDirectory(sourceDirectory, destinationDirectory);
            }
            catch (System.Exception ex)
            {
                Logger.LogException(ex, "Failed to create a backup for " + configDirectory);
            }
        }

        // Рекурсивно копирует содержимое каталога в папку для резервных копий
        private static void CopyDirectory(System.IO.DirectoryInfo source,
            System.IO.DirectoryInfo target)
        {
            // CreateDirectory does nothing when the folder exists, so the folder
            // CreateSubdirectory made for a recursive call is simply reused. Only the top-level
            // files of source are read here; subfolders are handled by the recursion. Any
            // exception propagates to CopyConfigDirectory, which logs it and ends the copy.
            System.IO.Directory.CreateDirectory(target.FullName);

            // Перебираем все файлы в папке
            foreach (var fileInfo in source.GetFiles())
            {
                // Определяем путь к файлу в папке для резервных копий
                string targetFilePath = System.IO.Path.Combine(target.FullName, fileInfo.Name);

                // Копируем файл
                FileHelper.QOHePTffSV(fileInfo.FullName, targetFilePath);
            }

            // Перебираем вложенные папки
            foreach (var sourceSubDir in source.GetDirectories())
            {
                // Определяем путь к целевой подпапке
                var targetSubDir = target.CreateSubdirectory(sourceSubDir.Name);

                // Рекурсивно копируем подпапку, а с ней и ее файлы
                CopyDirectory(sourceSubDir, targetSubDir);
            }
        }

        /// <summary>
        /// Prunes this root in two passes over its folders sorted by name, which for these
        /// timestamp names means oldest first. A size cap can mark the oldest folders, and a tiered
        /// retention decides which of the rest to keep.
        /// </summary>
        private void DeleteOldBackups()
        {
            // OrderBy is lazy, so each foreach below sorts the same array again. The order is
            // identical every time, which keeps the folders in step with the size queue.
            var backupFolders = System.IO.Directory.GetDirectories(backupRoot).OrderBy(f => f);
            var folderSize = new System.Collections.Generic.Queue<long>();
            foreach (var folder in backupFolders)
            {
                // Sizes are queued in folder order, so the size-cap loop can dequeue the matching
                // size as it walks oldest first.
                var size = Gardalor.Util.DirectoryHelper.GetDirectorySize(folder, true);
                folderSize.Enqueue(size);
            }

            long totalSize = folderSize.Sum();
            var backupParams = Gardalor.DebugParams.Instance.DebugServerParams.BackupParams;
            var backupFoldersForDeletion = new System.Collections.Generic.List<string>();
            // When deletion by size is on, the oldest folders are marked until the rest fit under
            // MaxBackupFolderSizeMb. For example, a 500 MB cap is 524,288,000 bytes. With three
            // 300 MB folders, the 900 MB total marks the first and leaves 600 MB, then marks the
            // second, and the remaining 300 MB is under the cap, so the loop stops. A total
            // exactly equal to the cap still marks a folder, since only a smaller total breaks
            // out.
            if (backupParams.EnableBackupDeletion)
            {
                // Отмечаем для удаления самые старые копии, пока общий размер превышает допустимый
                long maxSizeBytes = backupParams.MaxBackupFolderSizeMb * 1024L * 1024L;
                foreach (var folder in backupFolders)
                {
                    if (totalSize < maxSizeBytes)
                        break;
                    backupFoldersForDeletion.Add(folder);
                    totalSize -= folderSize.Dequeue();
                }
            }

            var monthlyFolders = new System.Collections.Generic.Queue<string>();
            var weeklyFolders = new System.Collections.Generic.Queue<string>();
            var dailyFolders = new System.Collections.Generic.Queue<string>();

            // A folder whose month number differs from the previous parsed folder's takes a
            // monthly slot, with the newest 36 kept. Otherwise, one whose day number differs from
            // that of the last folder given a day slot takes a day slot, with the newest 45 kept.
            // The rest go to the last queue, with the newest 24 kept. Trimming from the front
            // drops the oldest, since folders arrive oldest first.
            int lastWriteMonth = -1;
            int lastWriteWeek = -1;
            foreach (var folder in backupFolders)
            {
                var dirName = new System.IO.DirectoryInfo(folder).Name;
                var formats = new[] {"yyyy-MM-dd HH.mm.ss.fff", "yyyy-MM-dd HH.mm.ss"};
                // Both patterns are tried, with and without milliseconds. A name matching neither
                // is skipped here, lands in no queue, and is therefore deleted by the last loop.
                if (!System.DateTime.TryParseExact(dirName, formats,
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal
                | System.Globalization.DateTimeStyles.AssumeUniversal, out var date))
                    continue;

                if (date.Month != lastWriteMonth)
                {
                    // Сохраняем по одной копии за месяц, не более 36
                    lastWriteMonth = date.Month;
                    monthlyFolders.Enqueue(folder);
                    while (monthlyFolders.Count > 36)
                        monthlyFolders.Dequeue();
                }
                else if (date.Day != lastWriteWeek)
                {
                    // Сохраняем по одной копии за день, не более 45
                    lastWriteWeek = date.Day;
                    weeklyFolders.Enqueue(folder);
                    while (weeklyFolders.Count > 45)
                        weeklyFolders.Dequeue();
                }
                else
                {
                    // Из остальных копий сохраняем не более 24 последних
                    dailyFolders.Enqueue(folder);
                    while (dailyFolders.Count > 24)
                        dailyFolders.Dequeue();
                }
            }

            // A folder survives only if some queue holds it and the size pass did not mark it.
            // Every other folder, including any with an unparsable name, is deleted, and a failed
            // delete is only logged.
            foreach (var folder in backupFolders)
            {
                if ((monthlyFolders.Contains(folder) || weeklyFolders.Contains(folder) ||
                    dailyFolders.Contains(folder))
                    && !backupFoldersForDeletion.Contains(folder))
                    continue;
                if (!Gardalor.Util.DirectoryHelper.TryDeleteDirectoryWithFiles(folder))
                    Logger.LogError("Failed to delete backup directory " + folder);
            }
        }
    }
}

namespace App.Client
{
    /// <summary>
    /// Moves server configuration from ServerPaths.AJKFXxmHKG into ServerPaths.lJsewmvXQ9(). All
    /// members are static, and no state is kept between calls apart from the logger.
    /// </summary>
    internal class ConfigsMoveHelper
    {
        /// <summary>
        /// Used by CopyConfigFile, which takes it as a parameter, and by MoveDirectory.
        /// DeleteOldConfigFile and MoveConfigsDirectory log through Logger directly.
        /// </summary>
        private static readonly Abstractions.ComponentLogger Log =
            Logger.GetLogger("Application.log");

        /// <summary>
        /// Each known file is copied first, and the source is deleted only if the destination
        /// exists after the copy. A destination that already existed wins, and the source is then
        /// deleted without being copied. The Configs folder is handled afterwards as a whole.
        /// </summary>
        public static void MoveConfigFiles()
        {
            // Файлы конфигураций серверной части
            foreach (string file in GetServerConfigFileNames())
            {
                string sourceFile = System.IO.Path.Combine(ServerPaths.AJKFXxmHKG, file);

                string destinationFile = System.IO.Path.Combine(ServerPaths.lJsewmvXQ9(), file);

                CopyConfigFile(sourceFile, destinationFile, Log);

                // Удаляем старые файлы конфигурации серверной части, если новые файлы присутствуют
                DeleteOldConfigFile(sourceFile, destinationFile);
            }

            // Файлы конфигураций серверной части из папки Configs
            MoveConfigsDirectory();
        }

        /// <summary>
        /// Runs only while the file at ServerPaths.j8BiJ72rUs() is absent; that file's presence is
        /// read as the Configs folder having been moved already.
        /// </summary>
        private static void MoveConfigsDirectory()
        {
            // Если файлы из папки Configs ещё не перенесены
            if (!System.IO.File.Exists(ServerPaths.j8BiJ72rUs()))
            {
                // Формируем путь к папке Configs
                string sourceDirectory = System.IO.Path.Combine(ServerPaths.AJKFXxmHKG, "Configs");
                // Формируем выходной путь файлов
                string destinationDirectory = System.IO.Path.Combine(ServerPaths.lJsewmvXQ9());
                var sourceDir = new System.IO.DirectoryInfo(sourceDirectory);
                var destinationDir = new System.IO.DirectoryInfo(destinationDirectory);

                // Проверяем наличие папки Configs
                if (System.IO.Directory.Exists(sourceDirectory))
                {
                    // The source folder, subfolders included, is deleted only when no file remains
                    // anywhere under it. Files that failed to move keep the folder in place for
                    // the next run.
                    try
                    {
                        // Перемещаем все файлы из каталога Configs в каталог конфигурации
                        MoveDirectory(sourceDir, destinationDir);
                        // Удаляем каталог, если в нём не осталось файлов
                        if (!System.IO.Directory.EnumerateFiles(sourceDirectory, "*", System.IO.SearchOption.AllDirectories).Any())
                            System.IO.Directory.Delete(sourceDirectory, true);
                    }
                    catch (System.Exception ex)
                    {
                        // Логируем ошибку, если перенос или удаление каталога Configs не удалось
                        Logger.LogException(ex,
                            "ConfigsMoveHelper An error occurred while trying to remove " +
                            sourceDirectory +
                            " ");
                    }
                }
            }
        }

        /// <summary>
        /// Moves the top-level files one by one, then recurses into subfolders, creating matching
        /// ones under the destination. FileInfo.MoveTo fails when the target file already exists,
        /// so such a file is logged and left in the source.
        /// </summary>
        private static void MoveDirectory(System.IO.DirectoryInfo source, System.IO.DirectoryInfo destination)
        {
            if (!System.IO.Directory.Exists(destination.FullName))
            {
                System.IO.Directory.CreateDirectory(destination.FullName);
            }

            foreach (var file in source.GetFiles())
            {
                try
                {
                    // Попытка переместить файл
                    file.MoveTo(System.IO.Path.Combine(destination.ToString(), file.Name));
                }
                catch (System.Exception ex)
                {
                    // Логгирование ошибки
                    Log.Error(ex,
                        "ConfigsMoveHelper An error occurred while trying to move " + file.FullName +
                        " " +
                        $"in {destination}");
                }
            }

            foreach (var subDir in source.GetDirectories())
            {
                var destinationSubDir = destination.CreateSubdirectory(subDir.Name);
                MoveDirectory(subDir, destinationSubDir);
            }
        }
        
        /// <summary>
        /// Список файлов конфигураций серверной части
        /// </summary>
        /// <returns>Список файлов конфигураций серверной части</returns>
        private static System.Collections.Generic.List<string> GetServerConfigFileNames()
        {
            // Bare file names, which MoveConfigFiles joins with both the source and the
            // destination directory.
            return new System.Collections.Generic.List<string>(new[]
            {
                "ArchiveSystem.xml",
                "ArchiveSystem.ver",
                "ArchiveSystem.state",
                "ArchiveSystemReplication.xml",
                "ArchiveSystem.conf",
                "ServerId",
                "Server.SrvConf",
                "ServerState.SrvConf",
                "SchedulePoolVer2_3.conf",
                "licence.lic",
                "Current.CmnConf"
            });
        }

        /// <summary>
        /// Copies only when the source exists and the destination does not, so a file already
        /// present in the new location is not overwritten. Errors are logged with the given logger.
        /// </summary>
        private static void CopyConfigFile(string sourceFile, string destinationFile, Abstractions.ComponentLogger log)
        {
            try
            {
                // Проверяем существует ли файл конфигурации
                if (!FileHelper.FileExists(sourceFile)) return;

                // Если файл уже был перенесён (существует файл конфигурации в новой папке),
                // то копировать файл конфигурации НЕ нужно
                if (FileHelper.FileExists(destinationFile))
                    return;

                // Логируем перенос файла
                log.Info("move old server files = " + sourceFile + " to " + destinationFile);

                // Копируем файл в новую папку
                FileHelper.QOHePTffSV(sourceFile, destinationFile);
            }
            catch (System.Exception ex)
            {
                log.Error(ex, "ConfigsMoveHelper An error occurred while trying to move " + sourceFile +
                                            " in " + destinationFile);
            }
        }

        /// <summary>
        /// Deletes the old file only once the new one exists, so a failed copy leaves the original
        /// in place.
        /// </summary>
        private static void DeleteOldConfigFile(string oldFile, string newFile)
        {
            try
            {
                // Проверяем существует ли файл конфигурации в новой папке
                if (!FileHelper.FileExists(newFile)) return;
                // Удаляем файл конфигурации в старой папке
                FileHelper.DeleteFile(oldFile);
            }
            catch (System.Exception ex)
            {
                Logger.LogException(ex, "ConfigsMoveHelper An error occurred while trying to remove " + oldFile +
                                                  " ");
            }
        }
    }
    
    /// <summary>
    /// Forces a full garbage collection at most once per configured interval; an interval of zero
    /// or less turns it off.
    /// </summary>
    internal class GarbageCollectionService
    {
        private readonly int collectIntervalMin;
        private System.DateTime lastCollectTime = System.DateTime.MinValue;
        private readonly Abstractions.ComponentLogger log = Logger.GetLogger("GarbageCollection");

        public GarbageCollectionService()
        {
            // Read once at construction; later changes to the debug parameter have no effect on
            // this instance.
            collectIntervalMin = Gardalor.DebugParams.Instance.DebugServerParams.GcCollectIntervalMin;
            if (collectIntervalMin > 0)
            {
                log.Info($"Periodic garbage cleaning is turned on, period = {collectIntervalMin} min.");
            }
        }

        /// <summary>
        /// Периодический запуск сборщика мусора
        /// </summary>
        public void CollectGarbage()
        {
            // A 30-minute setting gives 30 × 60 × 1000 = 1,800,000 ms. TimeHelper.tTdMqqbWrb is
            // evaluated before the enabled check, so it runs on every call even when collection is
            // off.
            bool enabled = collectIntervalMin > 0;
            double intervalMs = collectIntervalMin * 60d * 1000d;
            bool intervalElapsed = TimeHelper.tTdMqqbWrb(System.DateTime.UtcNow, ref lastCollectTime, intervalMs);
            if (!(enabled && intervalElapsed))
                return;
                
            log.Info("We collect trash ...");
            try
            {
                // Collect, wait for finalizers, then collect again. Objects whose finalizers run
                // after the first pass can only be reclaimed by the second.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
            }
            catch (System.Exception ex)
            {
                log.Error(ex, "Error assembling garbage.(2011E053-79C9-4300-B1E5-8A694AE22098)");
            }
        }
    }
    
    
    /// <summary>
    /// Reports the installation type given at construction through the overridden x1o5ROewIvH;
    /// RootModule creates it with Application.
    /// </summary>
    public class InstallationTypeProvider : AppServices.InstallationTypeProvider, Abstractions.IServerHost
    {
        private MelteRo.InstallationTypes installationType;

        public InstallationTypeProvider(MelteRo.InstallationTypes installationType)
        {
            this.installationType = installationType;
        }

        public override MelteRo.InstallationTypes x1o5ROewIvH()
        {
            return installationType;
        }
    }
}

namespace App.Client
{
    /// <summary>
    /// Holds memory on purpose when a file named Leak exists. It adds one block per interval and
    /// never releases any.
    /// </summary>
    internal class MemoryLeakSimulator
    {
        private readonly bool enabled;
        private readonly System.Collections.Generic.List<System.Byte[]> leakedBlocks;
        private readonly double blockSizeKb;
        private readonly System.TimeSpan defaultInterval = new System.TimeSpan(1, 0, 0);
        private readonly System.TimeSpan interval;
        private System.DateTime lastAllocationTime;

        public MemoryLeakSimulator()
        {
            // Checked once here, so creating or removing the file later doesn't change this
            // instance. The relative name is resolved against the process's current directory.
            enabled = System.IO.File.Exists("Leak");
            // 3.5 × 1024 = 3584 KB per block. CreateBlock multiplies by 1024 again, giving
            // 3,670,016 bytes.
            blockSizeKb = 3.5 * 1024;
            interval = defaultInterval;
            leakedBlocks = new System.Collections.Generic.List<System.Byte[]>();
            lastAllocationTime = System.DateTime.MinValue;
        }

        /// <summary>
        /// The first enabled tick allocates at once, because MinValue plus one hour is earlier than
        /// now. After that, a block is added whenever an hour of local time has passed since the
        /// last one, so held memory grows by about 3.5 MB per hour while ticks keep coming.
        /// </summary>
        public void Tick()
        {
            if (!enabled)
                return;
            var now = System.DateTime.Now;

            if (lastAllocationTime + interval <= now)
            {
                AllocateBlock();
                lastAllocationTime = now;
            }
        }

        private void AllocateBlock()
        {
            System.Byte[] data = CreateBlock();
            // Kept in the list so the garbage collector cannot reclaim it while this object is
            // alive.
            leakedBlocks.Add(data);
        }

        private System.Byte[] CreateBlock()
        {
            return new System.Byte[(int) System.Math.Round(blockSizeKb * 1024)];
        }
    }
    
}
