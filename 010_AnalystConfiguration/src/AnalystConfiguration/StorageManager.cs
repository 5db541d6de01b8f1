using System;
using Gardalor;
using Gardalor.Util;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using ConfigStorage.StorageProviding;

namespace AnalystConfiguration
{
    /// <summary>
    /// Класс для настройки сетевого адреса ECC и управления сетевыми подключениями к нему
    /// </summary>
    public class StorageManager : IStorageConnector, AccessRules.IAccessRule
    {
        /// <summary>
        /// Stores the storage record on disk in the server configs folder. The read and write
        /// helpers are the Try variants, so they report failure instead of throwing.
        /// </summary>
        private readonly CycledFileKeeper<StorageInfo> _storageInfoKeeper;
        private readonly ISingleServerConfigReader _localServerConfigReader;

        /// <summary>
        /// The callback may be null. Callers invoke it with ?. and it runs after a save whose URL
        /// is not empty.
        /// </summary>
        private Action _storageChanged;

        public Action ChangeCallback()
        {
            return _storageChanged;
        }

        public void SetStorageChanged(Action storageChanged)
        {
            _storageChanged = storageChanged;
        }

        private readonly AccessRules.Logger _logger = StorageLoggers.ServerLogger();

        public StorageManager(ISingleServerConfigReader localServerConfigReader)
        {
            _localServerConfigReader = localServerConfigReader;
            _storageInfoKeeper = new CycledFileKeeper<StorageInfo>(
                StoragePaths.GetServerConfigsPath(), StorageLoggers.ServerLogger(), false, false);
        }

        /// <summary>
        /// Сохранение данных ECC
        /// </summary>
        /// <param name="accessObjectAuthInfo">Данные для авторизации в конфигурации</param>
        /// <param name="storageInfo">Новые данные для сохранения</param>
        public void ConnectStorage(AuthInfo accessObjectAuthInfo, StorageInfo storageInfo)
        {
            var config = _localServerConfigReader.TryGetSingleServerConfig();
            // When no local config can be read yet, the rights check is skipped and the save
            // proceeds.
            if (config != null && !config.Config.CanUserConfigure(accessObjectAuthInfo))
                throw new ConfigStorageNoRigthsToConfigureException(string.Format(
                    "User {0} has no access rigths to configure (ModifyStorageLocation)", accessObjectAuthInfo));

            _logger.Info($"We save access to ECC.URL: {storageInfo.StorageUrl}, StorageId: {storageInfo.StorageId}.");
            // The result of the save is ignored, so the callback below can still fire even when
            // nothing was written.
            _storageInfoKeeper.TrySaveData(storageInfo);

            // Saving an empty URL, as StorageInfo.Empty has, clears the record without notifying
            // listeners.
            if (storageInfo.StorageUrl != string.Empty)
                ChangeCallback()?.Invoke();
        }

        /// <summary>
        /// Получение данных от конфигурационного сервера
        /// </summary>
        /// <returns>данные от ECC</returns>
        public StorageInfo GetStorageInfo()
        {
            StorageInfo storage;
            if (_storageInfoKeeper.TryGetData(out storage))
                return storage;
            
            _logger.Info("Error reading StorageInfo");
            // An unreadable or missing record yields Empty. That holds Guid.Empty and empty URLs,
            // so callers never receive null.
            return StorageInfo.Empty;
        }
        /// <summary>
        /// Проверка является ли сервер ECC
        /// </summary>
        public bool IsStorageEnabled()
        {
            var serverId = _localServerConfigReader.TryGetServerId();
            var storageId = GetStorageInfo().StorageId;
            
            // If the record could not be read, the storage id is Guid.Empty, and this only matches
            // a server whose id is also empty.
            return serverId.Equals(storageId);
        }
        /// <summary>
        /// Получить взаимодействие с ECC когда наш сервер запущен на ECC
        /// </summary>
        /// <returns>Взаимодействие с ECC</returns>
        public IServerConfigClient CreateStorageSession()
        {
            var storageAuthInfo = GetStorageInfo().StorageAuthInfo;
            return GetStorageInteractor(storageAuthInfo);
        }

        /// <summary>
        /// Получить взаимодействие с ECC когда наш сервер не запущен на ECC
        /// </summary>
        /// <param name="storageAuthInfo">Учетные данные на ECC</param>
        /// <returns>Взаимодействие с ECC</returns>
        public IServerConfigClient CreateStorageSession(AuthInfo storageAuthInfo)
        {
            return GetStorageInteractor(storageAuthInfo);
        }

        /// <summary>
        /// Получение интерактора с учетными данными и адресами сервера хранилища
        /// </summary>
        /// <param name="storageAuthInfo">Учетные данные</param>
        /// <param name="serverUrls">Адреса сервера хранилища</param>
        /// <returns>Взаимодействие с ECC</returns>
        public IServerConfigClient CreateStorageSession(AuthInfo storageAuthInfo, ServerUrls serverUrls)
        {
            // Unlike the other overloads, this one uses the given URLs as they are, with no check
            // of whether this server is the storage.
            return new RemoteStorageClient(serverUrls, storageAuthInfo);
        }

        private IServerConfigClient GetStorageInteractor(AuthInfo storageAuthInfo)
        {
            var storageLocation = GetStorageInfo().StorageLocation;
            var networkProtocol = AppEnvironment.NetworkProtocolProvider.GetNetworkProtocol();
            var serverId = _localServerConfigReader.TryGetServerId();
            var storageId = GetStorageInfo().StorageId;
            ServerUrls serverUrl;
            // A remote storage is reached at its published addresses for the current protocol.
            if (!serverId.Equals(storageId))
            {
                serverUrl = new ServerUrls(storageLocation, networkProtocol);
            }
            else
            {
                // When this server is the storage, it is reached through a local URL. Only the
                // port is taken from the stored address, with 8080 used when there is no URL or no
                // port in it.
                const int defaultPort = 8080;
                var configServerHttpUrl = storageLocation.GetServerUrl(networkProtocol);
                var configServerPort = string.IsNullOrEmpty(configServerHttpUrl) 
                    ? defaultPort : UrlHelper.GetPortFromUrl(configServerHttpUrl, defaultPort);
                serverUrl = new ServerUrls(AppEnvironment.PortAddressFormatter.GetLocalUrl(configServerPort));
            }
            
            var storageInteractor = new RemoteStorageClient(serverUrl, storageAuthInfo);
            return storageInteractor;
        }
    }
}
