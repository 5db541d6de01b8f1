using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Xml;
using Gardalor.IpDevices.Exceptions;

namespace Mp4Boxes
{
    /// <summary>
    /// Обычные вспомогательные методы
    /// </summary>
    [Obsolete("Устарело от 19.02.2014")]
    public static class HttpRequestUtils
    {
        /// <summary>
        /// Отправить на ip вэб камеры CGI запрос
        /// по протоколу http
        /// </summary>
        /// <param name="networkCredentials">
        /// Имя и пароль пользователя
        /// </param>
        /// <param name="cameraIp">
        /// Ip камеры
        /// </param>
        /// <param name="forceEncoding">
        /// Переопределить принудительно кодировку
        /// </param>
        /// <param name="useRawAuth">
        /// Передать имя и пароль в заголовке Authorization
        /// </param>
        /// <param name="timeoutWeb">
        /// Таймаут
        /// </param>
        /// <returns>
        /// Массив строк
        /// </returns>
        public static string[] ReadResponseLines(NetworkCredential networkCredentials, string cameraIp, Encoding forceEncoding = null, bool useRawAuth = false, int timeoutWeb = 15*1000)
        {
            try
            {
                var webreq = CreateGetRequest(cameraIp, timeoutWeb);
                // Если имется имя и пароль
                // то предоставить, иначе запрос без имени и пароля
                if (networkCredentials != null)
                {
                    if (useRawAuth)
                    {
                        // The Authorization header is skipped only when both the user name and the
                        // password are empty. If only one of them is empty, a header is still
                        // built from that pair. When useRawAuth is set, Credentials is never
                        // assigned, so the framework's own challenge and response handling is not
                        // used.
                        if (!(String.IsNullOrEmpty(networkCredentials.UserName)
                            && String.IsNullOrEmpty(networkCredentials.Password)))
                        {
                            string userInfo = AuthHeaderBuilder.Encode(networkCredentials.UserName, networkCredentials.Password);
                            webreq.Headers.Add(HttpRequestHeader.Authorization, String.Format("Basic {0}", userInfo));
                        }
                    }
                    else
                    {
                        // Предварительная авторизация
                        webreq.PreAuthenticate = true;

                        // Указать данные пользователя
                        webreq.Credentials = networkCredentials;
                    }
                }

                // Получить ответ
                var response = (HttpWebResponse)webreq.GetResponse();

                // Определить кодировку ответа
                Stream responseStream = response.GetResponseStream();
                StreamReader responseReader;

                // With no charset from the server and no forced encoding, the reader relies on
                // byte-order-mark detection. If there is no mark, StreamReader falls back to
                // UTF-8.
                if ((String.IsNullOrEmpty(response.CharacterSet))
                    && (forceEncoding == null))
                {
                    responseReader = new StreamReader(responseStream, true);
                }
                else
                {
                    Encoding encoding;
                    
                    // A forced encoding always wins over the server's charset and also skips the
                    // code page 28591 substitution below, so a caller can still read the reply as
                    // true ISO-8859-1.
                    if (forceEncoding != null)
                    {
                        encoding = forceEncoding;
                    }
                    else
                    {
                        try
                        {
                            encoding = Encoding.GetEncoding(response.CharacterSet);
                        }
                        catch (Exception)
                        {
                            // Some devices send the charset wrapped in quotes, for example
                            // "\"utf-8\"", which GetEncoding rejects. The retry strips double and
                            // then single quotes. If the second lookup also fails, its exception
                            // escapes this method because only WebException is caught here.
                            var charset = response.CharacterSet.Trim('"').Trim('\'');
                            encoding = Encoding.GetEncoding(charset);
                        }
                        // Если кодировка ISO-8859-1, то перешифруем в windows-1251
                        if (encoding.CodePage == 28591)
                        {
                            // Replies that declare ISO-8859-1 are decoded as windows-1251 instead.
                            // On .NET Core this code page can be resolved only after a code-pages
                            // encoding provider has been registered; otherwise GetEncoding throws
                            // NotSupportedException.
                            encoding = Encoding.GetEncoding(1251);
                        }
                    }
                    responseReader = new StreamReader(responseStream, encoding);
                }

                // Создать коллекцию строк
                var strList = new List<string>();

                // Считать первую строку ответа из потока
                string line = responseReader.ReadLine();

                // Пока строка не null
                while (line != null)
                {
                    // Добавить считанную строку
                    strList.Add(line);

                    // Прочесть следующую
                    line = responseReader.ReadLine();

                    // Сделать проверку на 3000 строк в ответе
                    if (strList.Count == 3000)
                    {
                        // The reply is capped at 3000 lines. One extra line has already been read
                        // by the time the cap is hit and is dropped, and whatever is left in the
                        // stream is discarded when the stream is closed. A 5000-line reply
                        // therefore returns lines 1 to 3000.
                        break;
                    }
                }

                // Закрыть соединения
                responseStream.Close();
                // The response stream is closed before the response, and the request is aborted
                // last. The connection is released even though the body may not have been read to
                // the end.
                response.Close();
                webreq.Abort();

                // The result holds at most 3000 lines and is empty, never null, when the body is
                // empty.
                return strList.ToArray();
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                // Null here means the request failed and the failure was logged, which the
                // wrappers below pass on as null.
                return null;
            }
        }

        /// <summary>
        /// Создать запрос к камере
        /// </summary>
        /// <param name="cameraIp">
        /// Ip адрес камеры
        /// </param>
        /// <param name="timeout">
        /// Время ожидания, по наступлении которого,
        /// запрос будет считаться проваленным
        /// </param>
        /// <param name="fileProtocol">
        /// Используется file протоколом создать запрос
        /// </param>
        /// <returns>
        /// Вернуть запрос
        /// </returns>
        public static HttpWebRequest CreateGetRequest(string cameraIp, int timeout = 15*1000, bool fileProtocol = false)
        {
            // Создать объект самого запроса
            var webreq = (HttpWebRequest) HttpRequestFactory.CreateGetRequest(new CgiRequestOptions(cameraIp, fileProtocol));

            // Сделать запрос как на получение CGI
            webreq.Method = "GET";

            // Сделать другие параметры запроса
            webreq.KeepAlive = false;
            webreq.Accept = "*/*";

            if (QueryStringBuilder.IsEnabled)
            {
                // The proxy is switched off only while QueryStringBuilder.IsEnabled returns
                // true; otherwise the default proxy configuration applies.
                webreq.Proxy = null;
            }

            // Timeout bounds GetResponse and GetRequestStream, and ReadWriteTimeout bounds each
            // read from the response stream. Both use the same value in milliseconds, so the
            // default of 15 * 1000 gives 15 seconds.
            webreq.Timeout = timeout;
            webreq.ReadWriteTimeout = timeout;

            // This ServicePoint is shared by all requests to the same host, so the setting also
            // affects other requests to that host. Without it, a request with a body would first
            // wait for a 100-Continue reply.
            webreq.ServicePoint.Expect100Continue = false;
            // The caller owns the request and adds credentials, cookies or redirect settings
            // before calling GetResponse.
            return webreq;
        }

        /// <summary>
        /// Получить характеры сайта из ответа
        /// </summary>
        /// <param name="response">Ответ сайта</param>
        /// <returns>Строка</returns>
        public static string ReadResponseText(HttpWebResponse response)
        {
            string htmlResponseString;
            var responseStream = response.GetResponseStream();
            if (responseStream != null)
            {
                //StreamReader turns binary data into string data.
                var enc = !String.IsNullOrEmpty(response.CharacterSet)
                              ? Encoding.GetEncoding(response.CharacterSet)
                              : Encoding.ASCII;

                // Disposing the reader also closes the response stream, but the response object
                // itself is left to the caller.
                using (var sr = new StreamReader(responseStream, enc))
                {
                    //describe response string 
                    htmlResponseString = sr.ReadToEnd();
                }
            }
            else
            {
                // Null is returned only when the response has no stream. An empty body gives an
                // empty string.
                return null;
            }
            //return text value from http response
            return htmlResponseString;
        }

        /// <summary>
        /// Выполняет отправку HTTP запроса устройства и возвращает ответ.
        /// </summary>
        /// <param name="credCache">
        /// Объект учетных данных с именем и паролем пользователя. Если объект установлен в null, то будет выполнен запрос для учетной записи, под которой работает клиентское приложение.
        /// </param>
        /// <param name="uri">
        /// Абсолютный адрес устройства, который используется для отправки запроса.
        /// </param>
        /// <returns>
        /// Массив строк, полученных из ответа.
        /// </returns>
        private static string[] ReadLinesWithCache(CredentialCache credCache, string uri)
        {
            // Создать объект самого запроса
            HttpWebRequest webreq = CreateGetRequest(uri);

            // Задать если есть учетные данные
            if (credCache != null)
            {
                // Предварительная авторизация
                webreq.PreAuthenticate = true;

                // Указать данные пользователя
                webreq.Credentials = credCache;
            }

            // Получить ответ
            var response = (HttpWebResponse)webreq.GetResponse();

            // This method has no try block, so WebException and encoding lookup failures reach the
            // caller, which converts them.
            Stream responseStream = response.GetResponseStream();

            StreamReader responseReader;

            if (string.IsNullOrEmpty(response.CharacterSet))
            {
                responseReader = new StreamReader(responseStream, true);
            }
            else
            {
                Encoding encoding;
                try
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet);
                }
                catch (Exception)
                {
                    // Unlike ReadResponseLines, only double quotes are stripped here, so a charset
                    // in single quotes still fails and throws.
                    encoding = Encoding.GetEncoding(response.CharacterSet.Trim('"'));
                }
                // Если кодировка ISO-8859-1, то перешифруем в windows-1251
                if (encoding.CodePage == 28591)
                {
                    encoding = Encoding.GetEncoding(1251);
                }


                responseReader = new StreamReader(responseStream, encoding);
            }

            // Создать коллекцию строк
            var strList = new List<string>();

            // Считать первую строку ответа из потока
            string line = responseReader.ReadLine();

            // Пока строка не null
            while (line != null)
            {
                // Добавить считанную строку
                strList.Add(line);

                // Прочесть следующую
                line = responseReader.ReadLine();

                // Сделать проверку на 3000 строк в ответе
                if (strList.Count == 3000)
                {
                    break;
                }
            }

            // Закрыть соединения
            responseStream.Close();
            response.Close();
            webreq.Abort();

            return strList.ToArray();
        }

        /// <summary>
        /// Выполняет отправку HTTP запроса устройства методом POST с отправкой параметров и получением ответа.
        /// </summary>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя.
        /// </param>
        /// <param name="uri">
        /// Абсолютный адрес устройства, который используется для отправки запроса.
        /// </param>
        /// <param name="postParameters">
        /// Строка параметров запроса в POST.
        /// </param>
        /// <param name="responseEncoding">
        /// Объект кодировки ответа.
        /// </param>
        /// <returns>
        /// Массив строк, полученных из ответа.
        /// </returns>
        private static string[] PostFormLines(NetworkCredential networkCredentials, string uri, string postParameters,
            Encoding responseEncoding)
        {
            // Полученные байты для записи
            byte[] postParChars = responseEncoding.GetBytes(postParameters);

            // The same encoding is used both to encode the request body and to decode the reply
            // when the server sends a charset. For example, Encoding.UTF8 sends "a=é" as four
            // bytes.
            return PostRawLines(networkCredentials, uri, postParChars, responseEncoding);
        }

        /// <summary>
        /// Выполняет отправку HTTP запроса устройства методом POST с отправкой параметров и получением ответа.
        /// </summary>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя.
        /// </param>
        /// <param name="uri">
        /// Абсолютный адрес устройства, который используется для отправки запроса.
        /// </param>
        /// <param name="postParChars">
        /// Массив байт параметров запроса в POST.
        /// </param>
        /// <param name="responseEncoding">
        /// Объект кодировки ответа.
        /// </param>
        /// <param name="contentType"></param>
        /// <param name="allowAutoRedirect"></param>
        /// <param name="cookie"></param>
        /// <returns>
        /// Массив строк, полученных из ответа.
        /// </returns>
        private static string[] PostRawLines(NetworkCredential networkCredentials, string uri, byte[] postParChars,
            Encoding responseEncoding, string contentType = "application/x-www-form-urlencoded", bool allowAutoRedirect = true, string cookie = null)
        {
            // Запрос к устройству
            var req = (HttpWebRequest) WebRequest.Create(uri);

            // Если cookie имеется, то добавить к запросу
            if (!string.IsNullOrEmpty(cookie))
            {
                // The cookie string is sent exactly as given, for example "sid=abc", and is
                // skipped when it is null or empty.
                req.Headers.Add(HttpRequestHeader.Cookie, cookie);
            }

            // When redirects are followed, the lines returned come from the final target, not from
            // the address that received the POST.
            req.AllowAutoRedirect = allowAutoRedirect;

            req.Method = "POST";
            req.KeepAlive = false;
            req.Accept = "*/*";
            // ContentLength must equal the number of bytes written below and must be set before
            // GetRequestStream. A mismatch makes the write or the request fail.
            req.ContentLength = postParChars.Length;
            req.ContentType = contentType;

            if (QueryStringBuilder.IsEnabled)
            {
                req.Proxy = null;
            }

            // Requests with a body wait up to 30 seconds, twice the GET default.
            req.Timeout = 30 * 1000;
            req.ReadWriteTimeout = 30 * 1000;

            req.ServicePoint.Expect100Continue = false;

            // Проверить имеются ли авторизационные данные
            if (networkCredentials != null)
            {
                // PreAuthenticate sends credentials up front only after a first successful
                // challenge for this address. The very first request can still receive a 401 and
                // be retried by the framework.
                req.PreAuthenticate = true;
                req.Credentials = networkCredentials;
            }

            // Opening the request stream is what connects and sends the headers, so connection and
            // DNS failures surface here as WebException.
            Stream myReqStream = req.GetRequestStream();

            // Записать параметры запроса в поток запроса
            myReqStream.Write(postParChars, 0, postParChars.Length);

            // Closing the request stream completes the body. GetResponse must come after this, or
            // the body would be incomplete.
            myReqStream.Close();

            // Получить ответ
            var response = (HttpWebResponse)req.GetResponse();

            Stream responseStream = response.GetResponseStream();

            StreamReader responseReader;

            if (string.IsNullOrEmpty(response.CharacterSet))
            {
                responseReader = new StreamReader(responseStream, true);
            }
            else
            {
                Encoding encoding;
                try
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet);
                }
                catch (Exception)
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet.Trim('"'));
                }

                // Если кодировка ISO-8859-1, то перешифруем в windows-1251
                if (encoding.CodePage == 28591)
                {
                    encoding = Encoding.GetEncoding(1251);
                }

                responseReader = new StreamReader(responseStream, encoding);
            }

            // Создать коллекцию строк
            var strList = new List<string>();

            // Считать первую строку ответа из потока
            string line = responseReader.ReadLine();

            // Пока строка не null
            while (line != null)
            {
                // Добавить считанную строку
                strList.Add(line);

                // Прочесть следующую
                line = responseReader.ReadLine();

                // Сделать проверку на 3000 строк в ответе
                if (strList.Count == 3000)
                {
                    break;
                }
            }

            // Закрыть соединения
            responseStream.Close();
            response.Close();
            // Abort after Close releases the connection even when fewer lines were read than the
            // body held.
            req.Abort();

            return strList.ToArray();
        }

        /// <summary>
        /// Выполняет отправку HTTP запроса устройства методом POST с отправкой параметров и получением ответа.
        /// </summary>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя.
        /// </param>
        /// <param name="uri">
        /// Абсолютный адрес устройства, который используется для отправки запроса.
        /// </param>
        /// <param name="postParameters">
        /// Строка параметров запроса в POST.
        /// </param>
        /// <param name="responseEncoding">
        /// Объект кодировки ответа.
        /// </param>
        /// <param name="cookie">
        /// Сessionid камеры
        /// </param>
        /// <returns>
        /// Массив строк, полученных из ответа.
        /// </returns>
        private static string[] PostWithCookieLines(NetworkCredential networkCredentials, string uri, string postParameters,
                                               Encoding responseEncoding, string cookie)
        {
            // Полученные байты для записи
            byte[] postParChars = responseEncoding.GetBytes(postParameters);

            // Запрос к камере
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);

            // Method POST
            req.Method = "POST";

            // Алгоритм как в браузере
            req.KeepAlive = true;
            // Unlike the other POST helpers, this one keeps the connection alive, waits only 15
            // seconds and never bypasses the proxy.
            req.Accept = "*/*";
            req.ContentLength = postParChars.Length;

            // Тип контента - веб форма
            req.ContentType = "application/x-www-form-urlencoded";
            // The cookie header is added without an empty check, so callers are expected to pass a
            // real session cookie.
            req.Headers.Add(HttpRequestHeader.Cookie, cookie);
            req.Timeout = 15 * 1000;
            req.ReadWriteTimeout = 15 * 1000;

            req.ServicePoint.Expect100Continue = false;

            // Проверить имеются ли авторизационные данные
            if (networkCredentials != null)
            {
                req.PreAuthenticate = true;
                req.Credentials = networkCredentials;
            }

            // Записать параметры запроса в поток запроса
            Stream myReqStream = req.GetRequestStream();

            // Записать параметры запроса в поток запроса
            myReqStream.Write(postParChars, 0, postParChars.Length);

            myReqStream.Close();

            // Получить ответ
            var response = (HttpWebResponse)req.GetResponse();

            Stream responseStream = response.GetResponseStream();

            StreamReader responseReader;

            if (string.IsNullOrEmpty(response.CharacterSet))
            {
                responseReader = new StreamReader(responseStream, true);
            }
            else
            {
                Encoding encoding;
                try
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet);
                }
                catch (Exception)
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet.Trim('"'));
                }

                // Если кодировка ISO-8859-1, то перешифруем в windows-1251
                if (encoding.CodePage == 28591)
                {
                    encoding = Encoding.GetEncoding(1251);
                }

                responseReader = new StreamReader(responseStream, encoding);
            }

            // Создать коллекцию строк
            var strList = new List<string>();

            // Считать первую строку ответа из потока
            string line = responseReader.ReadLine();

            // Пока строка не null
            while (line != null)
            {
                // Добавить считанную строку
                strList.Add(line);

                // Прочесть следующую
                line = responseReader.ReadLine();

                // Сделать проверку на 3000 строк в ответе
                if (strList.Count == 3000)
                {
                    break;
                }
            }

            // Закрыть соединения
            responseStream.Close();
            response.Close();
            req.Abort();

            return strList.ToArray();
        }

        /// <summary>
        /// Выполняет отправку HTTP запроса устройства методом PUT с отправкой строки и получением ответа.
        /// </summary>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя.
        /// </param>
        /// <param name="uri">
        /// Абсолютный адрес устройства, который используется для отправки запроса.
        /// </param>
        /// <param name="putParameters">
        /// Строка параметров запроса в PUT.
        /// </param>
        /// <param name="contentType">
        /// Тип контента
        /// </param>
        /// <param name="responseEncoding">
        /// Объект кодировки ответа.
        /// </param>
        /// <returns>
        /// Массив строк, полученных из ответа.
        /// </returns>
        public static string[] PutLines(NetworkCredential networkCredentials, string uri, string putParameters, string contentType,
                                    Encoding responseEncoding)
        {
            //полученные байты для записи
            byte[] postParChars = responseEncoding.GetBytes(putParameters);

            //запрос к камере
            var req = (HttpWebRequest)WebRequest.Create(uri);

            // The PUT body is encoded with responseEncoding, the same encoding later used for a
            // reply that has a charset.
            req.Method = "PUT";
            req.KeepAlive = false;
            req.Accept = "*/*";
            req.ContentLength = postParChars.Length;
            // contentType is sent as given, for example "application/xml" from PutXmlSettings.
            req.ContentType = contentType;

            if (QueryStringBuilder.IsEnabled)
            {
                req.Proxy = null;
            }

            req.Timeout = 30 * 1000;
            req.ReadWriteTimeout = 30 * 1000;

            req.ServicePoint.Expect100Continue = false;

            //проверить имеются ли авторизационные данные
            if (networkCredentials != null)
            {
                req.PreAuthenticate = true;
                req.Credentials = networkCredentials;
            }

            Stream myReqStream = req.GetRequestStream();

            // Записать параметры запроса в поток запроса
            myReqStream.Write(postParChars, 0, postParChars.Length);

            myReqStream.Close();

            // Получить ответ
            var response = (HttpWebResponse)req.GetResponse();

            Stream responseStream = response.GetResponseStream();

            StreamReader responseReader;

            if (string.IsNullOrEmpty(response.CharacterSet))
            {
                responseReader = new StreamReader(responseStream, true);
            }
            else
            {
                Encoding encoding;
                try
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet);
                }
                catch (Exception)
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet.Trim('"'));
                }

                // Если кодировка ISO-8859-1, то перешифруем в windows-1251
                if (encoding.CodePage == 28591)
                {
                    encoding = Encoding.GetEncoding(1251);
                }

                responseReader = new StreamReader(responseStream, encoding);
            }

            // Создать коллекцию строк
            var strList = new List<string>();

            // Считать первую строку ответа из потока
            string line = responseReader.ReadLine();

            // Пока строка не null
            while (line != null)
            {
                // Добавить считанную строку
                strList.Add(line);

                // Прочесть следующую
                line = responseReader.ReadLine();

                // Сделать проверку на 3000 строк в ответе
                if (strList.Count == 3000)
                {
                    break;
                }
            }

            // Закрыть соединения
            responseStream.Close();
            response.Close();
            req.Abort();

            return strList.ToArray();
        }

        /// <summary>
        /// Отправляет запрос к IP-devices с отключенными Auto-Redirect и получает ответ.
        /// </summary>
        /// <param name="networkCredentials">Имя и пароль.</param>
        /// <param name="uri">Ссылка на страницу.</param>
        /// <param name="isError">True, если вместо строк ответа возвращены cookie.</param>
        /// <returns>Строки ответа устройства или cookie.</returns>
        public static string[] GetLinesOrCookies(NetworkCredential networkCredentials, string uri, ref bool? isError)
        {
            // Создать объект самого запроса
            HttpWebRequest webreq = CreateGetRequest(uri);
            // With redirects off, a 3xx reply is returned as is, so the cookies set by a login
            // redirect stay visible here.
            webreq.AllowAutoRedirect = false;
            // HttpWebResponse.Cookies is filled only when the request has a CookieContainer.
            // Without this line the cookie array would always be empty.
            webreq.CookieContainer = new CookieContainer();

            // Проверить указан ли логин, пароль. Если нет, то запрос без учетных данных.
            if (networkCredentials != null)
            {
                // Метод предварительной авторизации.
                webreq.PreAuthenticate = true;

                // Указать данные пользователя.
                webreq.Credentials = networkCredentials;
            }

            // Получить ответ.
            var response = (HttpWebResponse)webreq.GetResponse();

            // The outcome of this status test decides whether the caller gets cookie strings
            // (isError true) or the body lines (isError false).
            if ((response.StatusCode != HttpStatusCode.OK)
                && (response.StatusCode != HttpStatusCode.Created)
                && (response.StatusCode != HttpStatusCode.Accepted)
                && (response.StatusCode != HttpStatusCode.NonAuthoritativeInformation)
                && (response.StatusCode != HttpStatusCode.NoContent)
                && (response.StatusCode != HttpStatusCode.ResetContent)
                && (response.StatusCode != HttpStatusCode.PartialContent))

            {
                // Читаем заголовок и вытаскиваем куки.
                var responseHeaderCookie = new String[response.Cookies.Count];

                int counter = 0;

                foreach (Cookie c in response.Cookies)
                {
                    // Each cookie is rendered as name=value followed by a semicolon, for example
                    // "sid=abc;", so entries can be concatenated into a Cookie header.
                    responseHeaderCookie[counter++] = c.Name + "=" + c.Value + ";";
                }

                // isError true marks the returned array as cookies rather than reply lines. The
                // body of this response is never read.
                isError = true;

                // Закрыть соединения.
                response.Close();
                webreq.Abort();

                // The array is empty, not null, when the response set no cookies.
                return responseHeaderCookie;
            }
            else
            {
                // Получение потока ответа.
                Stream responseStream = response.GetResponseStream();

                // Объект чтения ответа.
                StreamReader responseReader;

                // Определение кодировки ответа.
                if (string.IsNullOrEmpty(response.CharacterSet))
                {
                    responseReader = new StreamReader(responseStream, true);
                }
                else
                {
                    Encoding encoding;

                    try
                    {
                        encoding = Encoding.GetEncoding(response.CharacterSet);
                    }
                    catch (Exception)
                    {
                        encoding = Encoding.GetEncoding(response.CharacterSet.Trim('"'));
                    }

                    // Если кодировка ISO-8859-1, то перешифруем в windows-1251.
                    if (encoding.CodePage == 28591)
                    {
                        encoding = Encoding.GetEncoding(1251);
                    }

                    responseReader = new StreamReader(responseStream, encoding);
                }

                // Создать коллекцию строк.
                var strList = new List<string>();

                // Считать первую строку ответа из потока.
                string line = responseReader.ReadLine();

                // Пока строка не null.
                while (line != null)
                {
                    // Добавить считанную строку.
                    strList.Add(line);

                    // Прочесть следующую.
                    line = responseReader.ReadLine();

                    // Сделать проверку на 3000 строк в ответе.
                    if (strList.Count == 3000)
                    {
                        break;
                    }
                }

                // Закрыть соединения.
                responseStream.Close();
                response.Close();
                webreq.Abort();

                // isError is only assigned once a response has arrived. If GetResponse throws, it
                // keeps the value the caller passed in.
                isError = false;

                return strList.ToArray();
            }
        }

        /// <summary>
        /// Выполняет отправку HTTP запроса устройства методом GET с передачей cookie и получением ответа.
        /// </summary>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя.
        /// </param>
        /// <param name="uri">
        /// Абсолютный адрес устройства, который используется для отправки запроса.
        /// </param>
        /// <param name="cookie">
        /// Идентификатор сессии(cookie).
        /// </param>
        /// <returns>
        /// Массив строк, полученных из ответа.
        /// </returns>
        public static string[] GetLinesWithCookie(NetworkCredential networkCredentials, string uri, string cookie)
        {
            // Like ReadLinesWithCache, this method has no try block. Network, 401 and encoding
            // errors propagate to the caller.
            HttpWebRequest webreq = CreateGetRequest(uri);

            // Запрос cookie
            webreq.Headers.Add(HttpRequestHeader.Cookie, cookie);

            // Проверить указан ли логин, пароль. Если нет, то запрос без учетных данных.
            if (networkCredentials != null)
            {
                webreq.PreAuthenticate = true;
                webreq.Credentials = networkCredentials;
            }

            // Получить ответ.
            var response = (HttpWebResponse)webreq.GetResponse();

            Stream responseStream = response.GetResponseStream();

            StreamReader responseReader;

            if ((string.IsNullOrEmpty(response.CharacterSet)))
            {
                responseReader = new StreamReader(responseStream, true);
            }
            else
            {
                Encoding encoding;
                try
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet);
                }
                catch (Exception)
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet.Trim('"'));
                }

                // Если кодировка ISO-8859-1, то перешифруем в windows-1251.
                if (encoding.CodePage == 28591)
                {
                    encoding = Encoding.GetEncoding(1251);
                }

                responseReader = new StreamReader(responseStream, encoding);
            }

            // Создать коллекцию строк.
            var strList = new List<string>();

            // Считать первую строку ответа из потока.
            string line = responseReader.ReadLine();

            // Пока строка не null.
            while (line != null)
            {
                // Добавить считанную строку.
                strList.Add(line);

                // Прочесть следующую.
                line = responseReader.ReadLine();

                // Сделать проверку на 3000 строк в ответе.
                if (strList.Count == 3000)
                {
                    break;
                }
            }

            // Закрыть соединения.
            responseStream.Close();
            response.Close();
            webreq.Abort();

            return strList.ToArray();
        }

        /// <summary>
        /// Считывает данные из веб-формы.
        /// </summary>
        /// <param name="networkCredentials">
        /// Имя и пароль для доступа к камере.
        /// </param>
        /// <param name="uri">
        /// Абсолютный путь формы камеры.
        /// </param>
        /// <returns>
        /// Словарь пар ключ-значение формы.
        /// </returns>
        public static Dictionary<string, string> GetKeyValueMap(NetworkCredential networkCredentials, string uri)
        {
            // The dictionary is created before the request, so a failed read that
            // ReadResponseLines reports as null comes back as an empty map, while other exceptions
            // come back as null.
            var formParameters = new Dictionary<string, string>();

            try
            {
                // Считать данные от камеры
                var response = ReadResponseLines(networkCredentials, uri);

                // Если ничего не считано, то нет соединения,
                // вернуть пустую структуру
                if (response == null)
                {
                    // An empty map here means the request failed and was logged, not that the
                    // device sent no settings.
                    return formParameters;
                }

                // 1. Definitions per http request
                // path = svid=0&svn=23 | DupixAux?pollInterval=1000 | CurrentTime=24-06-2012+21%3A14%3A05
                for (int i = 0; i < response.Length; ++i)
                {
                    // Find = in request
                    int i1 = response[i].LastIndexOf('=');

                    // If not found, then skip definition
                    if (i1 == -1)
                    {
                        // Lines without '=' are ignored, which also drops blank lines and HTML
                        // markup lines that have no '='.
                        continue;
                    }

                    // If a key repeats, the first value is kept and later ones are ignored.
                    // Dictionary.Add throws ArgumentException for the duplicate, and that
                    // exception is swallowed.
                    try
                    {
                        // Разместить в словаре пары вида ключ-значение.
                        formParameters.Add(response[i].Substring(0, i1).Trim(),
                                            response[i].Substring(i1 + 1, response[i].Length - i1 - 1).Trim());
                    }
                    catch (ArgumentException)
                    {
                        // Повторяющиеся ключи пропускаются
                        continue;
                    }
                } // <-- for (int i = 0; i < response.Length; ++i)

                return formParameters;
            }
            catch (UnauthorizedException)
            {
                // UnauthorizedException is rethrown before the general catch below, which would
                // otherwise log it and turn it into null.
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                // Any other exception is logged and gives null, not an empty map.
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
        }

        /// <summary>
        /// Считывает данные из веб-формы.
        /// </summary>
        /// <param name="networkCredentials">
        /// Имя и пароль для доступа к камере.
        /// </param>
        /// <param name="uri">
        /// Абсолютный путь формы камеры.
        /// </param>
        /// <param name="formParameters">
        /// Словарь пар ключ-значение формы, куда будут записаны параметры.
        /// Если словарь не задан, то запрос не выполняется.
        /// </param>
        /// <returns>
        /// Словарь пар ключ-значение формы.
        /// </returns>
        public static Dictionary<string, string> FillKeyValueMap(NetworkCredential networkCredentials, string uri, Dictionary<string, string> formParameters)
        {
            // If formParameters is null, no request is sent and null is returned.
            try
            {
                // Если переданы параметры
                if (formParameters != null)
                {
                    // Очистить словарь
                    formParameters.Clear();

                    // Считать данные от камеры
                    var response = ReadResponseLines(networkCredentials, uri);

                    // Если ничего не считано, то нет соединения,
                    // вернуть пустую структуру
                    if (response == null)
                    {
                        // The same instance the caller passed in is returned, now empty.
                        return formParameters;
                    }

                    // 1. Definitions per http request
                    // path = svid=0&svn=23 | DupixAux?pollInterval=1000 | CurrentTime=24-06-2012+21%3A14%3A05
                    for (int i = 0; i < response.Length; ++i)
                    {
                        // Find = in request
                        int i1 = response[i].LastIndexOf('=');

                        // If not found, then skip definition
                        if (i1 == -1)
                        {
                            continue;
                        }

                        try
                        {
                            // Разместить в словаре пары вида ключ-значение.
                            formParameters.Add(response[i].Substring(0, i1).Trim(),
                                                response[i].Substring(i1 + 1, response[i].Length - i1 - 1).Trim());
                        }
                        catch (ArgumentException)
                        {
                            // Повторяющиеся ключи пропускаются
                            continue;
                        }
                    } // <-- for (int i = 0; i < response.Length; ++i)
                }

                // On success the caller's own instance is returned, filled with the parsed pairs,
                // so the return value and the argument are the same object.
                return formParameters;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
        }

        /// <summary>
        /// Считывает данные из веб-формы.
        /// </summary>
        /// <param name="networkCredentials">
        /// Имя и пароль для доступа к камере.
        /// </param>
        /// <param name="uri">
        /// Абсолютный путь формы камеры.
        /// </param>
        /// <param name="isError">
        /// Указатель на то, что вместо строк ответа получены cookie.
        /// </param>
        /// <returns>
        /// Словарь пар ключ-значение формы.
        /// </returns>
        public static Dictionary<string, string> GetKeyValueMapOrCookies(NetworkCredential networkCredentials, string uri, ref bool? isError)
        {
            // In cookie mode the parsed pairs come from strings like "sid=abc;". The split at the
            // last '=' gives the key "sid" and the value "abc;", with the semicolon kept.
            var formParameters = new Dictionary<string, string>();

            try
            {
                // Считать данные от камеры
                var response = GetLinesOrCookies(networkCredentials, uri, ref isError);

                // Если ничего не считано, то нет соединения,
                // вернуть пустую структуру
                if (response == null)
                {
                    return formParameters;
                }

                // 1. Definitions per http request
                // path = svid=0&svn=23 | DupixAux?pollInterval=1000 | CurrentTime=24-06-2012+21%3A14%3A05
                for (int i = 0; i < response.Length; ++i)
                {
                    // Find = in request
                    int i1 = response[i].LastIndexOf('=');

                    // If not found, then skip definition
                    if (i1 == -1)
                    {
                        continue;
                    }

                    try
                    {
                        // Разместить в словаре пары вида ключ-значение.
                        formParameters.Add(response[i].Substring(0, i1).Trim(),
                                            response[i].Substring(i1 + 1, response[i].Length - i1 - 1).Trim());
                    }
                    catch (ArgumentException)
                    {
                        // Повторяющиеся ключи пропускаются
                        continue;
                    }
                } // <-- for (int i = 0; i < response.Length; ++i)

                return formParameters;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
        }

        /// <summary>
        /// Считывает данные из веб-формы.
        /// </summary>
        /// <param name="networkCredentials">
        /// Имя и пароль для доступа к камере.
        /// </param>
        /// <param name="uri">
        /// Абсолютный путь формы камеры.
        /// </param>
        /// <param name="cookie">
        /// Идентификатор сессии(cookie).
        /// </param>
        /// <returns>
        /// Словарь пар ключ-значение формы.
        /// </returns>
        public static Dictionary<string, string> GetKeyValueMapWithCookie(NetworkCredential networkCredentials, string uri, string cookie)
        {
            var formParameters = new Dictionary<string, string>();

            try
            {
                // Считать данные от камеры
                var response = GetLinesWithCookie(networkCredentials, uri, cookie);

                // Если ничего не считано, то нет соединения,
                // вернуть пустую структуру
                if (response == null)
                {
                    return formParameters;
                }

                // 1. Definitions per http request
                // path = svid=0&svn=23 | DupixAux?pollInterval=1000 | CurrentTime=24-06-2012+21%3A14%3A05
                for (int i = 0; i < response.Length; ++i)
                {
                    // Find = in request
                    int i1 = response[i].LastIndexOf('=');

                    // If not found, then skip definition
                    if (i1 == -1)
                    {
                        continue;
                    }

                    try
                    {
                        // Разместить в словаре пары вида ключ-значение.
                        formParameters.Add(response[i].Substring(0, i1).Trim(),
                                            response[i].Substring(i1 + 1, response[i].Length - i1 - 1).Trim());
                    }
                    catch (ArgumentException)
                    {
                        // Повторяющиеся ключи пропускаются
                        continue;
                    }
                } // <-- for (int i = 0; i < response.Length; ++i)

                return formParameters;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
        }

        /// <summary>
        /// Посылает запрос no URI и получает ответ
        /// </summary>
        /// <param name="credCache">
        /// Объект учетных данных с именем и паролем пользователя. Если объект установлен в null, то будет выполнен
        /// запрос для учетной записи, под которой работает клиентское приложение.
        /// </param>
        /// <param name="cameraIp">
        /// Ip камеры
        /// </param>
        /// <param name="appendCRLF">
        /// Необходимо ли добавлять \r\n в конце
        /// </param>
        /// <returns>
        /// Строка ответа
        /// </returns>
        public static string GetTextWithCache(CredentialCache credCache, string cameraIp, bool appendCRLF = false)
        {
            // Объявить строку ответа
            string answer = null;
            // The postfix follows every line, including the last. For ["a","b"], this gives
            // "a\r\nb\r\n" with appendCRLF set and "ab" without it, so the line breaks are lost
            // when the flag is off.
            string postfix = appendCRLF ? "\r\n" : string.Empty;

            try
            {
                // Послать запрос на камеру 
                string[] response = ReadLinesWithCache(credCache, cameraIp);

                // Если запрос не прошел, то вернуть null
                if (response == null)
                {
                    return null;
                }

                // An empty body gives an empty string. Null means the request failed.
                answer = string.Empty;

                foreach (string t in response)
                {
                    answer = answer + t + postfix;
                }

                return answer;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
        }

        #region Запросы методом GET

        /// <summary>
        /// Посылает запрос no URI и получает ответ
        /// </summary>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя. Если объект установлен в null, то будет выполнен
        /// запрос для учетной записи, под которой работает клиентское приложение.
        /// </param>
        /// <param name="cameraIp">
        /// Ip камеры
        /// </param>
        /// <param name="appendCRLF">
        /// Необходимо ли добавлять postfix в конце каждой строки
        /// </param>
        /// <param name="showException">
        /// Записывать ли ошибку в журнал
        /// </param>
        /// <param name="forceEncoding">
        /// Разрешить перезаписать кодировку
        /// </param>
        /// <param name="postfix">
        /// Разделитель строк
        /// </param>
        /// <param name="useRawAuth">
        /// Отправить учетные данные заголовком
        /// </param>
        /// <param name="timeoutWeb">
        /// Таймаут
        /// </param>
        /// <returns>
        /// Строка ответа
        /// </returns>
        public static string GetText(NetworkCredential networkCredentials, string cameraIp, bool appendCRLF = false,
            bool showException = true, Encoding forceEncoding = null, string postfix = "\r\n",
            bool useRawAuth = false, int timeoutWeb = 15*1000)
        {
            // Объявить строку ответа
            string answer = null;

            // Определить что добавлять
            string postfixSelected = appendCRLF ? postfix : string.Empty;

            // showException only controls logging. A 401 is still thrown as UnauthorizedException,
            // and other failures still return null.
            try
            {
                // Послать запрос на камеру 
                string[] response = ReadResponseLines(networkCredentials, cameraIp, forceEncoding, useRawAuth, timeoutWeb);

                // Если запрос не прошел, то вернуть null
                if (response == null)
                {
                    return null;
                }

                answer = string.Empty;

                foreach (string t in response)
                {
                    answer = answer + t + postfixSelected;
                }

                return answer;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                // With showException false, failures return null without leaving anything in the
                // log.
                if (showException)
                {
                    LogHelper.LogError(exp, "Error sending to send CGI request");
                }
                return null;
            }
            catch (Exception exp)
            {
                if (showException)
                {
                    LogHelper.LogError(exp, "Error sending to send CGI request");
                }
                return null;
            }
        }

        #endregion Запросы методом GET

        #region Запросы методом PUT или POST

        /// <summary>
        /// Отправка запроса GET с передачей cookie.
        /// </summary>
        /// <param name="networkCredentials">
        /// Имя и пароль для доступа к камере.
        /// </param>
        /// <param name="uri">
        /// Путь на камере для получения параметров.
        /// </param>
        /// <param name="cookie">
        /// Идентификатор сессии(cookie).
        /// </param>
        /// <param name="appendCRLF">
        /// Необходимо ли добавлять \r\n к ответу?
        /// </param>
        /// <returns>
        /// Ответ камеры.
        /// </returns>
        public static string GetTextWithCookie(NetworkCredential networkCredentials, string uri, string cookie,
             bool appendCRLF = false)
        {
            // Объявить строку ответа
            string answer = null;
            // This wrapper always uses "\r\n" as the separator; there is no custom postfix here.
            var postfix = appendCRLF ? "\r\n": string.Empty;

            try
            {
                // Послать запрос на камеру 
                var response = GetLinesWithCookie(networkCredentials, uri, cookie);

                if (response == null)
                {
                    return null;
                }

                answer = string.Empty;

                foreach (var t in response)
                {
                    answer = answer + t + postfix;
                }

                return answer;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации, то послать эту ошибку.
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }

                LogHelper.LogError(exp, "Error sending to send CGI request");

                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
        }

        /// <summary>
        /// Отправка запроса POST
        /// </summary>
        /// <param name="networkCredentials">
        /// Имя и пароль для доступа к камере.
        /// </param>
        /// <param name="uri">
        /// Путь на камере для получения параметров.
        /// </param>
        /// <param name="postParameters">
        /// Строка POST-параметров.
        /// </param>
        /// <param name="encoding">
        /// Кодировка запроса и ответа
        /// </param>
        /// <param name="appendCRLF">
        /// Необходимо ли добавлять \r\n к ответу?
        /// </param>
        /// <returns>
        /// Ответ камеры.
        /// </returns>
        public static string PostFormText(NetworkCredential networkCredentials, string uri, string postParameters,
            Encoding encoding, bool appendCRLF = false)
        {
            // Объявить строку ответа
            string answer = null;
            var postfix = appendCRLF ? "\r\n" : string.Empty;

            try
            {
                // Послать запрос на камеру 
                var response = PostFormLines(networkCredentials, uri, postParameters, encoding);

                if (response == null)
                {
                    return null;
                }

                answer = string.Empty;

                foreach (var t in response)
                {
                    answer = answer + t + postfix;
                }

                return answer;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации, то послать эту ошибку.
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }

                LogHelper.LogError(exp, "Error sending to send CGI request");

                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error sending to send CGI request");

                return null;
            }
        }

        /// <summary>
        /// Отправка запроса POST.
        /// </summary>
        /// <param name="networkCredentials">
        /// Имя и пароль для доступа к камере.
        /// </param>
        /// <param name="uri">
        /// Путь на камере для получения параметров.
        /// </param>
        /// <param name="postParameters">
        /// Строка POST-параметров.
        /// </param>
        /// <param name="encoding">
        /// Кодировка запроса и ответа
        /// </param>
        /// <param name="cookie">
        /// Идентификатор сессии(cookie).
        /// </param>
        /// <param name="appendCRLF">
        /// Необходимо ли добавлять \r\n к ответу?
        /// </param>
        /// <returns>
        /// Ответ камеры.
        /// </returns>
        public static string PostWithCookieText(NetworkCredential networkCredentials, string uri, string postParameters,
            Encoding encoding, string cookie, bool appendCRLF = false)
        {
            // Объявить строку ответа
            string answer = null;
            var postfix = appendCRLF ? "\r\n" : string.Empty;

            try
            {
                // Послать запрос на камеру 
                var response = PostWithCookieLines(networkCredentials, uri, postParameters, encoding, cookie);

                if (response == null)
                {
                    return null;
                }

                answer = string.Empty;

                foreach (string t in response)
                {
                    answer = answer + t + postfix;
                }

                return answer;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации, то послать эту ошибку.
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }

                LogHelper.LogError(exp, "Error sending to send CGI request");

                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error sending to send CGI request");

                return null;
            }
        }

        /// <summary>
        /// Отправка запроса POST
        /// </summary>
        /// <param name="networkCredentials">
        /// Имя и пароль для доступа к камере.
        /// </param>
        /// <param name="uri">
        /// Путь на камере для получения параметров.
        /// </param>
        /// <param name="postParameters">
        /// Массив байт POST-параметров.
        /// </param>
        /// <param name="encoding">
        /// Кодировка ответа
        /// </param>
        /// <param name="appendCRLF">
        /// Добавлять \r\n после ответа
        /// </param>
        /// <param name="contentType"></param>
        /// <param name="allowAutoRedirect"></param>
        /// <param name="cookie">
        /// Идентификатор сессии(cookie).
        /// </param>
        /// <returns>
        /// Ответ камеры.
        /// </returns>
        public static String PostRawText(NetworkCredential networkCredentials, String uri, byte[] postParameters,
            Encoding encoding, bool appendCRLF = false, string contentType = "application/x-www-form-urlencoded", 
            bool allowAutoRedirect = true, string cookie = null)
        {
            // Объявить строку ответа
            String answer = null;
            var postfix = appendCRLF ? "\r\n" : string.Empty;

            try
            {
                // Послать запрос на камеру 
                var response = PostRawLines(networkCredentials, uri, postParameters, encoding, contentType, allowAutoRedirect, cookie);

                if (response == null)
                {
                    return null;
                }

                answer = string.Empty;

                foreach (string t in response)
                {
                    answer = answer + t + postfix;
                }

                return answer;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
        }

        #endregion Запросы методом PUT или POST

        /// <summary>
        /// Посылает запрос PUT no URI и получает ответ
        /// </summary>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя. Если объект установлен в null, то будет выполнен
        /// запрос для учетной записи, под которой работает клиентское приложение.
        /// </param>
        /// <param name="uri">
        /// Адрес камеры
        /// </param>
        /// <param name="putParameters">
        /// Строка параметров запроса в PUT
        /// </param>
        /// <param name="contentType">
        /// Content-Type HTTP запроса
        /// </param>
        /// <param name="encoding">
        /// Кодировка запроса и ответа
        /// </param>
        /// <param name="appendCRLF">
        /// Необходимо ли добавлять \r\n в конце
        /// </param>
        /// <param name="reserved"></param>
        /// <returns>
        /// Строка ответа
        /// </returns>
        public static string PutText(NetworkCredential networkCredentials, string uri, string putParameters,
            string contentType, Encoding encoding, bool appendCRLF = false, bool reserved = true)
        {
            // Объявить строку ответа
            string answer = null;
            string postfix = appendCRLF ? "\r\n": string.Empty;

            try
            {
                // Послать запрос на камеру 
                var response = PutLines(networkCredentials, uri, putParameters, contentType, encoding);

                if (response == null)
                {
                    return null;
                }

                answer = string.Empty;

                foreach (var t in response)
                {
                    answer = answer + t + postfix;
                }

                return answer;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
        }

        /// <summary>
        /// Посылает запрос PUT в формате XML и получает ответ
        /// </summary>
        /// <param name="cameraIp">
        /// Ip камеры
        /// </param>
        /// <param name="requestParameters">
        /// Строка запроса
        /// </param>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя. Если объект установлен в null, то будет выполнен
        /// запрос для учетной записи, под которой работает клиентское приложение.
        /// </param>
        /// <returns>
        /// Итоговый XML-documnet, null – в случае ошибки
        /// </returns>
        public static XmlDocument PutXmlSettings(string cameraIp, XmlDocument requestParameters,
                                                    NetworkCredential networkCredentials)
        {
            try
            {
                // The request and its full result are written at warning level, so device replies
                // end up in the log.
                LogHelper.LogWarning("Sending Put-request: XML with camera settings");

                // Послать запрос на камеру 
                string stringDoc = PutText(networkCredentials, cameraIp, requestParameters.OuterXml,
                                                    "application/xml", Encoding.UTF8, false, true);
                LogHelper.LogWarning("Put-query result: " + stringDoc);

                var finalXmlDocument = new XmlDocument();
                // When PutText returns null, LoadXml throws. The general catch below then logs a
                // warning and returns null, so a failed request and a malformed reply look the
                // same to the caller.
                finalXmlDocument.LoadXml(stringDoc);
                return finalXmlDocument;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                // Non-web failures, including XML parse errors, are logged at warning level with
                // only the message, not at error level.
                LogHelper.LogWarning("Error sending Put-request: " + exp.Message);
                return null;
            }
        }

        /// <summary>
        /// Получает XML-документ, в котором содержится информация о каналах PSIA-устройства
        /// </summary>
        /// <param name="channelsQuery">
        /// Получает запрос в формате get
        /// </param>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя. Если объект установлен в null, то будет выполнен
        /// запрос для учетной записи, под которой работает клиентское приложение.
        /// </param>
        /// <returns>
        /// Полученный XML-документ
        /// </returns>
        public static XmlDocument GetXmlDocument(string channelsQuery, ICredentials networkCredentials)
        {
            try
            {
                var settings = new XmlReaderSettings();
                var cached_resolver = new XmlUrlResolver();

                // The credentials reach the device through the resolver, which XmlReader.Create
                // uses to fetch channelsQuery as a URI. There is no timeout or proxy setting here.
                cached_resolver.Credentials = networkCredentials;

                settings.XmlResolver = cached_resolver;

                XmlDocument finalXmlDocument;
                // XmlReader.Create opens the address itself, so network and 401 failures surface
                // here as WebException.
                using (var reader = XmlReader.Create(channelsQuery, settings))
                {
                    LogHelper.LogWarning(
                        "Getting XML with information about the channels PSIA devices.Get-query: " + channelsQuery);

                    // MoveToContent skips the XML declaration, comments and whitespace, so Load
                    // starts at the root element.
                    reader.MoveToContent();
                    finalXmlDocument = new XmlDocument();
                    finalXmlDocument.Load(reader);
                    reader.Close();
                }

                return finalXmlDocument;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogWarning("Error receiving XML with information about Channels PSIA devices: " + exp.Message);
                return null;
            }
        }

        #region HTTP запросы и получения заголовков

        /// <summary>
        /// Получает заголовки ответа HTTP запроса
        /// </summary>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя. Если объект установлен в null, то будет выполнен
        /// запрос для учетной записи, под которой работает клиентское приложение.
        /// </param>
        /// <param name="uri">
        /// Рабочая строка URI
        /// </param>
        /// <param name="putParameters">
        /// Строка параметров POST запроса
        /// </param>
        /// <param name="postEncoding">
        /// Кодировка запроса
        /// </param>
        /// <param name="sessionId">
        /// Идентификатор сессии HTTP
        /// </param>
        /// <returns>
        /// Словарь заголовков - пары ключ-значение.
        /// </returns>
        public static Dictionary<string, string> PostFormHeaders(NetworkCredential networkCredentials,
                                                                        string uri, string putParameters, Encoding postEncoding, string sessionId = "")
        {
            try
            {
                // Полученные байты для записи
                var postParChars = postEncoding.GetBytes(putParameters);

                // Запрос к камере
                var req = (HttpWebRequest)WebRequest.Create(uri);

                // Method POST
                req.Method = "POST";

                // Алгоритм как в браузере
                req.KeepAlive = false;
                req.Accept = "*/*";
                req.ContentLength = postParChars.Length;

                // Тип контента - веб форма
                req.ContentType = "application/x-www-form-urlencoded";

                if (QueryStringBuilder.IsEnabled)
                {
                    req.Proxy = null;
                }

                req.Timeout = 30 * 1000;
                req.ReadWriteTimeout = 30 * 1000;

                req.ServicePoint.Expect100Continue = false;

                // The session cookie is optional here. The default empty string means no Cookie
                // header is sent.
                if (!string.IsNullOrEmpty(sessionId))
                {
                    req.Headers.Add(HttpRequestHeader.Cookie, sessionId);
                }

                // Проверить имеются ли авторизационные данные
                if (networkCredentials != null)
                {
                    req.PreAuthenticate = true;
                    req.Credentials = networkCredentials;
                }

                Stream myReqStream = req.GetRequestStream();

                // Записать параметры запроса в поток запроса
                myReqStream.Write(postParChars, 0, postParChars.Length);

                myReqStream.Close();
                // Получить ответ
                var response = (HttpWebResponse)req.GetResponse();

                var answer = new Dictionary<string, string>();

                // WebHeaderCollection keys are unique, and the indexer returns repeated headers as
                // one comma-separated value, so Add cannot hit a duplicate here. The keys keep the
                // server's casing.
                foreach (var hkey in response.Headers)
                {
                    answer.Add(hkey.ToString(), response.Headers[hkey.ToString()]);
                }

                // Only the headers are read. The response body is never read by this method.
                response.Close();
                return answer;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error trying to get http response headers");
                return null;
            }
        }

        /// <summary>
        /// Получает заголовки ответа HTTP запроса
        /// </summary>
        /// <param name="networkCredentials">
        /// Объект учетных данных с именем и паролем пользователя. Если объект установлен в null, то будет выполнен
        /// запрос для учетной записи, под которой работает клиентское приложение.
        /// </param>
        /// <param name="uri">
        /// Рабочая строка URI
        /// </param>
        /// <param name="allowAutoRedirect">
        /// Разрешить ли запросу перенправление
        /// </param>
        /// <returns>
        /// Словарь заголовков - пары ключ-значение.
        /// </returns>
        public static Dictionary<string, string> GetHeaders(NetworkCredential networkCredentials, string uri,
                                                                        bool allowAutoRedirect = true)
        {
            try
            {
                // Создать объект самого запроса
                var webreq = CreateGetRequest(uri);

                // With allowAutoRedirect false, the headers of a 3xx reply, such as Location or
                // Set-Cookie, are returned instead of those of the target.
                webreq.AllowAutoRedirect = allowAutoRedirect;

                // Проверить указан ли логин, пароль
                // Если нет, то запрос без учетных данных
                if (networkCredentials != null)
                {
                    // Предварительная авторизация
                    webreq.PreAuthenticate = true;

                    // Указать данные пользователя
                    webreq.Credentials = networkCredentials;
                }

                // Получить ответ
                var response = (HttpWebResponse)webreq.GetResponse();

                var answer = new Dictionary<string, string>();

                foreach (var hkey in response.Headers)
                {
                    answer.Add(hkey.ToString(), response.Headers[hkey.ToString()]);
                }

                // The response body is not read here; the response is closed once the headers are copied.
                response.Close();
                return answer;
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "Error trying to get http response headers");
                return null;
            }
        }

        #endregion HTTP запросы и получения заголовков

        #region HTTP запросы и получения потоков
        /// <summary>
        /// Отправляет HTTP-запрос методом POST, дожидается заголовков, после чего
        /// возвращает поток ответа на запрос. 
        /// </summary>
        /// <param name="networkCredentials">Информация об имени пользователя и пароле</param>
        /// <param name="uri">Адрес, на который будет отправлен запрос</param>
        /// <param name="postParameters">Параметры запроса</param>
        /// <param name="postEncoding">Кодировка параметров запроса</param>
        /// <param name="rawAuth">Признак, передаваемый в параметры создания запроса</param>
        /// <returns>
        /// Если запрос выполнен, то поток ответа, иначе null
        /// </returns>
        public static Stream PostFormStream(ICredentials networkCredentials, string uri,
                                                                    string postParameters, Encoding postEncoding, bool rawAuth = false)
        {
            try
            {
                //полученные байты для записи
                var postData = postEncoding.GetBytes(postParameters);

                //запрос к камере
                var webreq = (HttpWebRequest)HttpRequestFactory.CreatePostRequest(new CgiRequestOptions(uri, rawAuth));

                webreq.Method = "POST";
                webreq.KeepAlive = false;
                webreq.Accept = "*/*";
                webreq.ContentLength = postData.Length;
                webreq.ContentType = "application/x-www-form-urlencoded";

                // Unlike the helpers above, this method always bypasses the proxy, whatever
                // QueryStringBuilder.IsEnabled returns.
                webreq.Proxy = null;
                
                webreq.Timeout = 30 * 1000;
                webreq.ReadWriteTimeout = 30 * 1000;

                webreq.ServicePoint.Expect100Continue = false;

                //проверить имеются ли авторизационные данные
                if (networkCredentials != null)
                {
                    webreq.PreAuthenticate = true;
                    webreq.Credentials = networkCredentials;
                }

                Stream postStream = webreq.GetRequestStream();

                // Записать параметры запроса в поток запроса
                postStream.Write(postData, 0, postData.Length);

                // The body is complete only once the request stream is closed, which must happen
                // before GetResponse.
                postStream.Close();

                // Получить ответ
                var response = (HttpWebResponse)webreq.GetResponse();

                // The caller owns the returned stream and must dispose it to release the
                // connection. Its encoding is not checked.
                return response.GetResponseStream();
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                // Non-web failures are logged under a fixed identifier string rather than a
                // description.
                LogHelper.LogError(exp, "F26E72B7-EA51-4DFD-B3D2-62D507A4172B");
                return null;
            }
        }

        /// <summary>
        /// Отправляет HTTP-запрос методом POST, дожидается заголовков, после чего
        /// возвращает поток ответа на запрос. 
        /// </summary>
        /// <param name="networkCredentials">Информация об имени пользователя и пароле</param>
        /// <param name="uri">Адрес, на который будет отправлен запрос</param>
        /// <param name="postParameters">Параметры запроса</param>
        /// <param name="postEncoding">Кодировка параметров запроса</param>
        /// <param name="headers">Словарь с заголовками ответа</param>
        /// <param name="forceStream">Передавать имя и пароль также в заголовке Authorization</param>
        /// <param name="sessionId">Идентификатор сессии(cookie).</param>
        /// <param name="rawAuth">Признак, передаваемый в параметры создания запроса</param>
        /// <returns>
        /// Если запрос выполнен, то поток ответа, иначе null
        /// </returns>
        public static Stream PostFormStreamWithHeaders(ICredentials networkCredentials, string uri, string postParameters,
            Encoding postEncoding, out Dictionary<string, string> headers, bool forceStream = false, string sessionId = null, bool rawAuth = false)
        {
            // headers is assigned before anything can fail, so the out value is never null. It
            // stays empty on every failure path, including the early null return.
            headers = new Dictionary<string, string>();

            try
            {
                byte[] postData = postEncoding.GetBytes(postParameters);

                HttpWebRequest webreq = (HttpWebRequest)HttpRequestFactory.CreatePostRequest(new CgiRequestOptions(uri, rawAuth));

                webreq.Method = "POST";
                webreq.KeepAlive = false;
                webreq.Accept = "*/*";
                webreq.ContentLength = postData.Length;
                // The user agent is taken from QueryStringBuilder; the other POST helpers send
                // none.
                webreq.UserAgent = QueryStringBuilder.UserAgent;
                webreq.ContentType = "application/x-www-form-urlencoded";

                // Add session CookieId
                if (sessionId != null)
                {
                    // Here only null skips the cookie. An empty string still adds an empty Cookie
                    // header.
                    webreq.Headers.Add(HttpRequestHeader.Cookie, sessionId);
                }

                webreq.Proxy = null;

                webreq.Timeout = 30 * 1000;
                webreq.ReadWriteTimeout = 30 * 1000;

                webreq.ServicePoint.Expect100Continue = false;

                //Process authorization.
                if (networkCredentials != null)
                {
                    // With forceStream set, the credentials must be a NetworkCredential. A
                    // CredentialCache or any other ICredentials makes the method return null
                    // before any request is sent.
                    if (forceStream)
                    {
                        var networkCredentialsRawAuth = networkCredentials as NetworkCredential;

                        if (networkCredentialsRawAuth == null)
                        {
                            return null;
                        }

                        if (!(String.IsNullOrEmpty(networkCredentialsRawAuth.UserName)
                              && String.IsNullOrEmpty(networkCredentialsRawAuth.Password)))
                        {
                            string userInfo = AuthHeaderBuilder.Encode(networkCredentialsRawAuth.UserName, networkCredentialsRawAuth.Password);
                            // The Basic header is sent in addition to Credentials, so the device
                            // sees login data on the first request without a challenge round.
                            webreq.Headers.Add(HttpRequestHeader.Authorization, String.Format("Basic {0}", userInfo));
                        }
                    }

                    // Credentials are set in both modes, so a challenge for another scheme can
                    // still be answered by the framework.
                    webreq.PreAuthenticate = true;
                    webreq.Credentials = networkCredentials;
                }

                var postStream = webreq.GetRequestStream();

                // Записать параметры запроса в поток запроса
                postStream.Write(postData, 0, postData.Length);

                postStream.Close();

                // Получить ответ
                var response = (HttpWebResponse)webreq.GetResponse();

                foreach (var hkey in response.Headers)
                {
                    // Header names are lower-cased, so lookups must use lower-case keys. For
                    // example, "Content-Type" is stored as "content-type".
                    headers.Add(hkey.ToString().ToLower(), response.Headers[hkey.ToString()]);
                }

                // The caller owns the returned stream, and disposing it closes the connection.
                return response.GetResponseStream();
            }
            catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "F26E72B7-EA51-4DFD-B3D2-62D507A4172B");
                return null;
            }
        }

        /// <summary>
        /// Отправляет HTTP-запрос методом GET, дожидается заголовков, после чего
        /// возвращает поток ответа на запрос.
        /// </summary>
        /// <param name="networkCredentials">Информация об имени пользователя и пароле</param>
        /// <param name="uri">Адрес, на который будет отправлен запрос</param>
        /// <param name="headers">Словарь с заголовками ответа</param>
        /// <param name="forceStream">Передавать имя и пароль также в заголовке Authorization</param>
        /// <param name="raw">Признак, передаваемый в параметры создания запроса</param>
        /// <returns>
        /// Если запрос выполнен, то поток ответа, иначе null
        /// </returns>
        public static Stream GetStreamWithHeaders(ICredentials networkCredentials, string uri, 
            out Dictionary<string, string> headers, bool forceStream, bool raw)
        {
            headers = new Dictionary<string, string>();

            try
            {
                // raw is passed through as the fileProtocol flag of the shared factory call, so it
                // takes part in building the request options.
                var webreq = CreateGetRequest(uri, fileProtocol: raw);
                webreq.AllowAutoRedirect = true;
                webreq.UserAgent = QueryStringBuilder.UserAgent;
                // MutualAuthRequested asks for mutual authentication but still proceeds when the
                // server cannot provide it.
                webreq.AuthenticationLevel = AuthenticationLevel.MutualAuthRequested;
              
                if (networkCredentials != null)
                {
                    if (forceStream)
                    {
                        var networkCredentialsRawAuth = networkCredentials as NetworkCredential;

                        if (networkCredentialsRawAuth == null)
                        {
                            // As in the POST variant, a forced Basic header needs a
                            // NetworkCredential. Otherwise null is returned and headers stays
                            // empty.
                            return null;
                        }

                        if (!(String.IsNullOrEmpty(networkCredentialsRawAuth.UserName)
                            && String.IsNullOrEmpty(networkCredentialsRawAuth.Password)))
                        {
                            string userInfo = AuthHeaderBuilder.Encode(networkCredentialsRawAuth.UserName, networkCredentialsRawAuth.Password);
                            webreq.Headers.Add(HttpRequestHeader.Authorization, String.Format("Basic {0}", userInfo));
                        }
                    }

                    webreq.PreAuthenticate = true;
                    webreq.Credentials = networkCredentials;
                }

                HttpWebResponse response = (HttpWebResponse)webreq.GetResponse();

                foreach (var hkey in response.Headers)
                {
                    // The keys are lower-cased to match PostFormStreamWithHeaders, so callers can
                    // read both results the same way.
                    headers.Add(hkey.ToString().ToLower(), response.Headers[hkey.ToString()]);
                }

                // The stream is handed back without reading it, and the caller must dispose it.
                // With redirects on, the headers and the stream belong to the final target.
                return response.GetResponseStream();
            } catch (WebException exp)
            {
                // Если исключение вызвано ошибкой авторизации,
                // то послать эту ошибку
                if (exp.ToString().Contains("401"))
                {
                    throw new UnauthorizedException();
                }
                LogHelper.LogError(exp, "Error sending to send CGI request");
                return null;
            } catch (Exception exp)
            {
                // The same log message as GetHeaders is used, although this method returns a
                // stream.
                LogHelper.LogError(exp, "Error trying to get http response headers");
                return null;
            }
        }
        #endregion HTTP запросы и получения потоков
    }
}
