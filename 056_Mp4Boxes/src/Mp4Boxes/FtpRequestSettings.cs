using System.Net;

using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    /// <summary>
    ///     Параметры FTP_подключения
    /// </summary>
    public class FtpRequestSettings
    {
        #region Переменные

        /// <summary>
        /// Строка подключения
        /// </summary>
        string protocolConnectionString;

        /// <summary>
        /// Метод запроса
        /// </summary>
        string method;

        /// <summary>
        /// Таймаут установки соединения
        /// </summary>
        int timeout;

        /// <summary>
        /// Таймаут записи/чтения данных
        /// </summary>
        int readWriteTimeout;

        /// <summary>
        /// Объект, описывающий учетные данные запроса
        /// </summary>
        NetworkCredential credentials;

        #endregion

        /// <summary>
        /// Использовать ли SSL-соединение
        /// </summary>
        public bool EnableSSL;

        /// <summary>
        /// Использование пассивного режима работы
        /// </summary>
        public bool UsePassive = true;

        /// <summary>
        /// Тип передаваемых данных:
        /// True - бинарный режим,
        /// False - Ascii
        /// </summary>
        public bool UseBinary = true;

        /// <summary>
        /// Сохранять ли состояние соединения между запросами
        /// </summary>
        public bool KeepAlive = true;

        /// <summary>
        /// The port is looked up in the external port storage by key 21, so a remapped FTP port is
        /// used in the URL.
        /// </summary>
        public FtpRequestSettings(ConnectionParameters connectionParams, string uploadMethod)
        {
            UpdateClassState(connectionParams, uploadMethod);
            UpdateConnectionString(FtpDefaults.BuildFtpUrl(connectionParams.Address,
                                   connectionParams.ExternalNetworkPortStorage[21].PortValue));
        }

        public FtpRequestSettings(ConnectionParameters connectionParams,
                                          string destinationFileName, string uploadMethod)
        {
            UpdateClassState(connectionParams, uploadMethod);
            // The file name is appended after "/" as given, with no escaping.
            UpdateConnectionString(FtpDefaults.BuildFtpUrl(connectionParams.Address,
                                                                              connectionParams.ExternalNetworkPortStorage[21].PortValue) + "/" + destinationFileName);
        }

        /// <summary>
        /// Обновление состояния полей объекта, согласно значениям параметров
        /// ftp-подключения.
        /// </summary>
        /// <param name="connectionParams"></param>
        void UpdateClassState(ConnectionParameters connectionParams, string method)
        {
            // Credentials and both timeouts are reset on every construction. Callers change them
            // only after the constructor returns.
            SetCredentials(new NetworkCredential(connectionParams.Login, connectionParams.Password));

            // Both timeouts are in milliseconds: 15000 is 15 seconds.
            SetTimeout(15000);
            SetReadWriteTimeout(15000);

            // The method is one of the WebRequestMethods.Ftp strings, for example ListDirectory or
            // GetFileSize.
            SetMethod(method);
        }

        /// <summary>
        /// Изменение строки подключения
        /// </summary>
        /// <param name="connectionString"></param>
        private void UpdateConnectionString(string connectionString)
        {
            protocolConnectionString = connectionString;
        }

        /// <summary>
        /// Установка метода соединения
        /// </summary>
        /// <param name="method"></param>
        private void SetMethod(string method)
        {
            this.method = method;
        }

        #region Свойства

        /// <summary>
        /// Строка подключения
        /// </summary>
        public string GetUrl()
        {
            return protocolConnectionString;
        }

        /// <summary>
        /// Метод запроса
        /// </summary>
        public string GetMethod()
        {
            return method;
        }

        /// <summary>
        /// Таймаут установки соединения
        /// </summary>
        public int GetTimeout()
        {
            return timeout;
        }

        public void SetTimeout(int value)
        {
            timeout = value;
        }

        /// <summary>
        /// Таймаут записи/чтения данных
        /// </summary>
        public int GetReadWriteTimeout()
        {
            return readWriteTimeout;
        }

        public void SetReadWriteTimeout(int value)
        {
            readWriteTimeout = value;
        }

        /// <summary>
        /// Объект, описывающий учетные данные запроса
        /// </summary>
        public NetworkCredential GetCredentials()
        {
            return credentials;
        }

        /// <summary>
        /// Установка логина и пароля учетной записи
        /// </summary>
        public void SetCredentials(NetworkCredential value)
        {
            credentials = value;
        }

        #endregion
    }
}
