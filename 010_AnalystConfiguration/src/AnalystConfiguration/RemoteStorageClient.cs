/*
 * Wraps each configuration-storage operation as a request object and sends it through
 * AppEnvironment.ProxyRequestSession. Every request carries the server URLs, credentials and
 * timeout fixed at construction. Reads go through ReceiveObject and cast the returned object to
 * the expected type. Writes go through ExecuteServerCommand, whose returned Exception, when not
 * null, marks failure. Transport, cast and null-reply failures surface as ConfigStorageException,
 * with the cause as inner exception where there is one. GetCommonConfig builds on GetConfigBytes,
 * and since no field changes after construction, the methods need no call order.
 */
using System;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.ConfigProviding.Requests.ConfigWriter;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.Config;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.Videowall;
using ConfigStorage.Common;
using ConfigStorage.Requests;

namespace AnalystConfiguration
{
    internal class RemoteStorageClient : IServerConfigClient
    {
        private readonly ServerUrls _serverUrls;
        private readonly AuthInfo _authInfo;
        /// <summary>
        /// Copied into TimeoutMs of every request, except GetStorageStatus, which caps it at 15000.
        /// </summary>
        private readonly int _timeoutMs;

        /// <summary>
        /// Without an explicit value each request waits up to 60000 ms.
        /// </summary>
        public RemoteStorageClient(ServerUrls serverUrls, AuthInfo authInfo, int timeoutMs = 60000)
        {
            _serverUrls = serverUrls;
            _authInfo = authInfo;
            _timeoutMs = timeoutMs;
        }
        public ServerAttachmentStatus GetServerAttachmentStatus(Guid serverId)
        {
            try
            {
                var request = new ServerAttachmentStatusRequest(_serverUrls, _authInfo, serverId) {TimeoutMs = _timeoutMs};
                // The reply is cast directly rather than with "as", so a reply of another type
                // throws InvalidCastException, which the catch below wraps; only a null reply
                // reaches the explicit check.
                var status = (Box<ServerAttachmentStatus>) AppEnvironment.ProxyRequestSession.ReceiveObject(request);
                if (status == null)
                    throw new ConfigStorageException(string.Format("Error when receiving receipteisserverdachedfromstorage (Serverid = {0}) on server", serverId));
                
                return status.Value;
            }
            catch (Exception ex)
            {
                // Every exception from the try block is wrapped here, including the
                // ConfigStorageException thrown for a null reply, so in that case the caller sees
                // the first message as the inner exception.
                throw new ConfigStorageException(string.Format("Error when receiving receipteisserverdachedfromstorage (Serverid = {0}) on server (2)", serverId), ex);
            }
        }
        public void RemoveServer(Guid serverId)
        {
            // The server id is carried in an ActivateStorageRequest.
            var request = new ConfigStorage.Requests.ActivateStorageRequest(_serverUrls, _authInfo, serverId) {TimeoutMs = _timeoutMs};
            // The result is null on success and the failure's Exception otherwise, which the check
            // below relies on.
            var error = AppEnvironment.ProxyRequestSession.ExecuteServerCommand(request);
            if (error != null)
                throw new ConfigStorageException("Error when activating the ECC on the server", error);
        }
        public void ApplyLicenseParams(LicParams licParams, Guid serverId)
        {
            SaveServerLicenseToStorageRequest request = new SaveServerLicenseToStorageRequest(
                    _serverUrls, _authInfo, serverId, licParams) {TimeoutMs = _timeoutMs};
            Exception error = AppEnvironment.ProxyRequestSession.ExecuteServerCommand(request);
            if (error != null)
                throw new ConfigStorageException(string.Format("Error while saving licenses (Serverid = {0}) on server", serverId), error);
        }

        public void SetServerLabel(string label, Guid serverId)
        {
            // The label is sent as the payload of a SaveClientsInfoToStorageRequest for the given
            // server.
            SaveClientsInfoToStorageRequest request = new SaveClientsInfoToStorageRequest(_serverUrls, _authInfo, serverId, label) {TimeoutMs = _timeoutMs};
            Exception error = AppEnvironment.ProxyRequestSession.ExecuteServerCommand(request);
            if (error != null)
                throw new ConfigStorageException(string.Format("Error while maintaining customer information (Serverid = {0}) on server", serverId), error);
        }

        public SystemRemoteClientsInfo GetRemoteClientsInfo()
        {
            try
            {
                var request = new SystemRemoteClientsInfoRequest(_serverUrls, _authInfo) {TimeoutMs = _timeoutMs};
                // This reply has no null check, so a null reply is returned to the caller as null,
                // while a wrong-typed reply fails the cast and is wrapped.
                return (SystemRemoteClientsInfo) AppEnvironment.ProxyRequestSession.ReceiveObject(request);
            }
            catch (Exception ex)
            {
                throw new ConfigStorageException("Error when receiving a list of connected clients", ex);
            }
        }
        public byte[] GetConfigBytes()
        {
            byte[] configBytes;
            try
            {
                GetFullZippedConfigRequest request = new GetFullZippedConfigRequest(_serverUrls, _authInfo) {TimeoutMs = _timeoutMs};
                // The bytes are the gzip-compressed serialized configuration that GetCommonConfig
                // later unpacks.
                configBytes = (byte[]) AppEnvironment.ProxyRequestSession.ReceiveObject(request);
            }
            catch (Exception ex)
            {
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.ReceiveConfigError(), ex);
            }
            // The null check sits outside the try, so this exception reaches the caller directly
            // instead of being wrapped by the catch above.
            if (configBytes == null)
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.ReceivedConfigIsNull());
            
            return configBytes;
        }
        public DateTimeLabel GetDateTimeLabel()
        {
            try
            {
                var request = new GetStorageDateTimeLabelRequest(_serverUrls, _authInfo) {TimeoutMs = _timeoutMs};
                return (DateTimeLabel) AppEnvironment.ProxyRequestSession.ReceiveObject(request);
            }
            catch (Exception ex)
            {
                throw new ConfigStorageException("Error when receiving current time on the server", ex);
            }
        }
        public void UpdateServerStatus(Guid serverId, AppEnvironment.IServerPorts ports)
        {
            // Only the HTTP and HTTPS ports are read from the ports object, and this request takes
            // the credentials last rather than second.
            var request = new SaveServerPortRequest(_serverUrls, serverId, ports.GetHttpPort(), ports.GetHttpsPort(), _authInfo) {TimeoutMs = _timeoutMs};
            var error = AppEnvironment.ProxyRequestSession.ExecuteServerCommand(request);
            if (error != null)
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.SaveServerPortError(), error);
        }
        public void SetServerName(Guid serverId, string timeZone)
        {
            // The timeZone argument is what the request carries to the server.
            var request = new SaveServerTimeZoneRequest(_serverUrls, serverId, _authInfo, timeZone) {TimeoutMs = _timeoutMs};
            var error = AppEnvironment.ProxyRequestSession.ExecuteServerCommand(request);
            if (error != null)
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.SaveServerTimeZoneError(), error);
        }
        public void SetServerPlatform(Guid serverId, PlatformInformation platformInformation)
        {
            var request = new SaveServerPlatformInformationRequest (_serverUrls, serverId, platformInformation, _authInfo) {TimeoutMs = _timeoutMs};
            var error = AppEnvironment.ProxyRequestSession.ExecuteServerCommand(request);
            if (error != null)
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.SavePlatformInformationError(), error);
        }
        public void UpdateServerData(byte[] data, Guid serverId)
        {
            // The raw bytes are stored as the server's plan, the same record GetServerSnapshot
            // reads back through GetPlanRequest.
            var request = new SavePlanRequest(_serverUrls, _authInfo, serverId, data) {TimeoutMs = _timeoutMs};
            var error = AppEnvironment.ProxyRequestSession.ExecuteServerCommand(request);
            if (error != null)
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.SaveServerDataError(), error);
        }
        public CommonConfig GetCommonConfig()
        {
            var configBytes = GetConfigBytes();
            if (configBytes != null)
            {
                CommonConfig config;
                // The memory stream is read through a gzip decompressor, so deserialization must
                // finish inside both using blocks before the streams are disposed; errors raised
                // while deserializing are not wrapped in ConfigStorageException.
                using (var mse = new System.IO.MemoryStream(configBytes))
                using (var gzipStream = new System.IO.Compression.GZipStream(mse, System.IO.Compression.CompressionMode.Decompress))
                {
                    config = ConfigSerializer.BinarySerializer.Deserialize<CommonConfig>(gzipStream);
                }
                return config;
            }
            return null;
        }
        public StorageStatus GetStorageStatus()
        {
            StorageStatus status;
            try
            {
                // The status probe never waits longer than 15 s: with the default 60000 the
                // request gets 15000, and with a 5000 timeout it keeps 5000.
                var request = new GetStorageStatusRequest(_serverUrls, _authInfo) {TimeoutMs = Math.Min(15000, _timeoutMs)};
                status = (StorageStatus) AppEnvironment.ProxyRequestSession.ReceiveObject(request);
            }
            catch (Exception ex)
            {
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.ReceiveStorageStatusError(), ex);
            }
            if (status == null)
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.ReceivedStorageStatusIsNull());
            
            return status;
        }
        public byte[] GetServerSnapshot(Guid serverId)
        {
            byte[] data;
            try
            {
                var request = new GetPlanRequest(_serverUrls, _authInfo, serverId) {TimeoutMs = _timeoutMs};
                // The returned bytes are the server's plan, the counterpart of what
                // UpdateServerData saves.
                data = (byte[]) AppEnvironment.ProxyRequestSession.ReceiveObject(request);
            }
            catch (Exception ex)
            {
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.ReceiveServerDataError(), ex);
            }
            if (data == null)
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.ReceivedServerDataIsNull());
            
            return data;
        }
        public CommonConfigInfo GetCommonConfigInfo()
        {
            CommonConfigInfo info;
            try
            {
                var request = new GetStorageCommonConfigInfoRequest(_serverUrls, _authInfo) {TimeoutMs = _timeoutMs};
                info = (CommonConfigInfo) AppEnvironment.ProxyRequestSession.ReceiveObject(request);
            }
            catch (Exception ex)
            {
                throw new ConfigStorageException("Could not get CommonConfiginfo", ex);
            }
            // A null reply is reported separately from transport errors, outside the try, so it is
            // not wrapped.
            if (info == null)
                throw new ConfigStorageException("Error receiving ReceiveStorageCommonConfiginfo on the server: zero");
            
            return info;
        }
        public VideowallConfig GetVideowallConfig()
        {
            VideowallConfig config;
            try
            {
                var request = new GetVideowallConfigRequest(_serverUrls, _authInfo) {TimeoutMs = _timeoutMs};
                // Cast failures here are caught and reported with the videowall receive-error
                // message.
                config = (VideowallConfig) AppEnvironment.ProxyRequestSession.ReceiveObject(request);
            }
            catch (Exception ex)
            {
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.ReceiveVideowallConfigError(), ex);
            }
            if (config == null)
                throw new ConfigStorageException(LocalizationResources.ResourceMessages.StorageErrors.ReceivedVideowallConfigIsNull());
            
            return config;
        }
    }
}
