using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using CydaTra.Utils;

namespace CydaTra.UserSession
{
    /// <summary>
    /// Вспомогательный класс для управления сессией текущего пользователя.
    /// </summary>
    public class UserSessionHelper
    {
        /// <summary>
        /// Размер буфера в байтах.
        /// </summary>
        private const Int32 BufferSize = 51200;

        /// <summary>
        /// Имя пользователя.
        /// </summary>
        private readonly string _username;

        /// <summary>
        /// Пароль пользователя.
        /// </summary>
        private readonly string _password;

        private readonly string _serverUrl;

        private readonly Guid _userSessionId;

        /// <summary>
        /// Таймер для обновления сессии.
        /// </summary>
        private readonly DispatcherTimer _keepAliveTimer = new DispatcherTimer
        {
            Interval = new TimeSpan(0, 0, 2, 30)
        };

        #region Конструкторы
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="serverUrl">Url-адрес сервера Brirarel.</param>
        /// <param name="username">Имя пользователя.</param>
        /// <param name="password">Пароль пользователя.</param>
        /// <param name="userSessionId">Идентификатор сессии пользователя.</param>
        public UserSessionHelper(string serverUrl, string username, string password, Guid userSessionId)
        {
            _username = username;
            _password = password;
            _serverUrl = serverUrl;
            _userSessionId = userSessionId;
        }
        #endregion

        /// <summary>
        /// Метод для закрытия соединения. 
        /// Используется для завершения работы с ним.
        /// </summary>
        public void DeleteUserSession()
        {
            var serverUrl = string.Format("{0}/delete_session?login={1}&password={2}&random={3}&sessionid={4}", _serverUrl, Uri.EscapeDataString(_username ?? string.Empty), Uri.EscapeDataString(_password ?? string.Empty), Guid.NewGuid(), _userSessionId);
            SendRequest(serverUrl);
            _keepAliveTimer.Stop();
        }

        private void UpdateUserSession()
        {
            var serverUrl = string.Format("{0}/session_keep_alive?login={1}&password={2}&random={3}&sessionid={4}", _serverUrl, Uri.EscapeDataString(_username ?? string.Empty), Uri.EscapeDataString(_password ?? string.Empty), Guid.NewGuid(), _userSessionId);
            SendRequest(serverUrl);
        }

        private void SendRequest(string serverUrl)
        {
            ThreadPool.QueueUserWorkItem(
                a =>
                {
                    try
                    {
#if SILVERLIGHT
                        WebRequest.RegisterPrefix("http://", System.Net.Browser.WebRequestCreator.ClientHttp);
                        WebRequest.RegisterPrefix("http:", System.Net.Browser.WebRequestCreator.ClientHttp);
                        WebRequest.RegisterPrefix("https://", System.Net.Browser.WebRequestCreator.ClientHttp);
                        WebRequest.RegisterPrefix("https:", System.Net.Browser.WebRequestCreator.ClientHttp);
#endif

                        var uri = new Uri(serverUrl);
                        var request = (HttpWebRequest)WebRequestFactory.Create(uri);
                        var rs = new RequestState
                        {
                            Request = request
                        };
                        if (request != null) request.BeginGetResponse(ConfigRespCallback, rs);
                    }
                    catch (Exception ex)
                    {
                        SLogger.LogException(ex);
                    }
                });
        }

        private static void ConfigRespCallback(IAsyncResult ar)
        {
            var rs = (RequestState)ar.AsyncState;
            try
            {
                var request = rs.Request;
                var response = request.EndGetResponse(ar);
                var responseStream = response.GetResponseStream();
                rs.ResponseStream = responseStream;
                if (responseStream != null) responseStream.BeginRead(rs.BufferRead, 0, BufferSize, result =>
                {
                    // The answer is not used; closing it frees the connection.
                    response.Close();
                }, rs);
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Класс, используемый для передачи состояния в методы BeginGetResponse и BeginRead.
        /// </summary>
        private class RequestState
        {
            /// <summary>
            /// Буфер чтения.
            /// </summary>
            public readonly Byte[] BufferRead;

            /// <summary>
            /// Объект с запросом сервера.
            /// </summary>
            public WebRequest Request;

            /// <summary>
            /// Поток для чтения ответа сервера.
            /// </summary>
            public Stream ResponseStream;

            /// <summary>
            /// Конструктор по умолчанию.
            /// </summary>
            public RequestState()
            {
                BufferRead = new Byte[BufferSize];
                Request = null;
                ResponseStream = null;
            }
        }

        public void StartKeepAliveSessionTimer()
        {
            _keepAliveTimer.Tick += (a, b) => { UpdateUserSession(); };
            _keepAliveTimer.Start();
        }
    }
}
