/*
 * Holds where the configuration storage lives, its id and the credentials for it, and is
 * serializable. Empty stands for "no storage", with empty strings and Guid.Empty. The constructor
 * keeps the HTTP and external URLs as plain strings beside the full location, and every field is
 * marked OptionalField. Data written without the location can therefore still be read, and the
 * OnDeserialized hook rebuilds the location from those strings.
 */
using System;
using System.Runtime.Serialization;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Util;
using Gardalor.Network;

namespace ConfigStorage.StorageProviding
{
    /// <summary>
    /// Информация о ECC
    /// </summary>
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    public class StorageInfo
    {
        /// <summary>Пустая информация о ECC</summary>
        public static StorageInfo Empty { get; } = new StorageInfo(
            AuthInfo.CreateFromStrings(string.Empty, string.Empty), new ServerLocation(string.Empty, string.Empty), Guid.Empty);

        [OptionalField]
        private readonly Guid _storageId;
        [OptionalField]
        private readonly string _storageUrl;
        [OptionalField]
        private readonly string _externalStorageUrl;
        [OptionalField]
        private readonly AuthInfo _storageAuthInfo;
        /// <summary>
        /// Not readonly, because the deserialization hook may assign it after the object has been
        /// created.
        /// </summary>
        [OptionalField]
        private ServerLocation _storageLocation;

        /// <summary>
        /// ECC-запись
        /// </summary>
        /// <param name="storageAuthInfo"></param>
        /// <param name="storageLocation">Урлы ECC</param>
        /// <param name="storageId">Уникальный идентификатор ECC</param>
        public StorageInfo(AuthInfo storageAuthInfo, ServerLocation storageLocation, Guid storageId)
        {
            _storageAuthInfo = storageAuthInfo;
            // Keeping the two URL strings apart from the location means they are still serialized
            // if a reader only knows the flat form.
            _storageUrl = storageLocation.HttpUrl;
            _externalStorageUrl = storageLocation.HttpExternalUrl;
            _storageLocation = storageLocation;
            _storageId = storageId;
        }

        /// <summary>Идентификатор ECC</summary>
        public Guid StorageId => _storageId;

        /// <summary>Http-адрес ECC</summary>
        [Obsolete("Используйте StorageLocation для получения HTTP и HTTPS адреса хранилища")]
        public string StorageUrl => _storageUrl;
        
        /// <summary>Адреса ECC</summary>
        public ServerLocation StorageLocation => _storageLocation;

        /// <summary>Данные для авторизации на сервере с ECC</summary>
        public AuthInfo StorageAuthInfo => _storageAuthInfo;

        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            // Runs only when the stream carried no location; a serialized location is kept as is.
            if (_storageLocation == null)
            {
                var httpUrlHost = UrlHelper.GetHostFromUrl(_storageUrl);
                var httpExternalUrlHost = UrlHelper.GetHostFromUrl(_externalStorageUrl);
                // The flat form has no HTTPS addresses, so each is derived from the host of the
                // matching HTTP URL, the formatter's default HTTPS port and the HTTPS protocol.
                var httpsUrlHost = AppEnvironment.PortAddressFormatter.FormatUrl(httpUrlHost, AppEnvironment.PortAddressFormatter.DefaultHttpsPort, NetworkProtocol.Https);
                var httpsExternalUrlHost = AppEnvironment.PortAddressFormatter.FormatUrl(httpExternalUrlHost, AppEnvironment.PortAddressFormatter.DefaultHttpsPort, NetworkProtocol.Https);
                // Argument order is HTTP, HTTPS, external HTTP, external HTTPS.
                _storageLocation = new ServerLocation(_storageUrl, httpsUrlHost, _externalStorageUrl, httpsExternalUrlHost);
            }
        }
    }
}
