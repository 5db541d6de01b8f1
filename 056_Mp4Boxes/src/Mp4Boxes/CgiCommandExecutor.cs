/*
 * Sends a prepared WebRequest, optionally writing a body first, and turns the HTTP response into a
 * string, bytes, lines, a key/value dictionary or a raw stream. Every reader except GetStream goes
 * through PerformCgiRequest. It writes the body, gets the response, copies headers and cookies
 * into collections the caller supplies, hands the response to a converter and aborts the request
 * at the end. The constructor flag decides what a failure there yields: a wrapped
 * CgiCommandExecutorException, or a logged error and a null result. Text is decoded through
 * fGetStreamReader, which chooses the encoding from the response's character set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Gardalor.IpDevices.Exceptions;
using Basic.Exceptions;

namespace Mp4Boxes
{
    /// <summary>
    /// Keeps only the readonly error flag, so one instance serves any number of requests;
    /// CgiExecutorHolder hands out such an instance.
    /// </summary>
    public class CgiCommandExecutor : IWebRequestClient

    {
        /// <summary>
        /// When true, a failed request in PerformCgiRequest throws CgiCommandExecutorException;
        /// when false, the error is only logged and null is returned. A 401 failure throws either
        /// way.
        /// </summary>
        private readonly bool f_IsExceptedOnError;

        public CgiCommandExecutor(bool isExceptedOnError)
        {
            f_IsExceptedOnError = isExceptedOnError;
        }

        public CgiCommandExecutor()
        {
            f_IsExceptedOnError = true;
        }

        private StreamReader fGetStreamReader(HttpWebResponse response)
        {
            var responseStream = response.GetResponseStream();
            if (responseStream == null)
            {
                throw new NoNullAllowedException("responseStream");
            }

            // UTF-8 applies unless the response's character set names an encoding. A
            // name the platform does not know is logged and UTF-8 is kept.
            var encoding = Encoding.UTF8;
            // Здесь используется то, что установим по умолчанию и то, что в заголовке
            if (!String.IsNullOrEmpty(response.CharacterSet))
            {
                try
                {
                    // Quotes are stripped before the lookup, so a charset sent with surrounding
                    // quotes resolves like the bare name; a resolved code page 28591 is then
                    // swapped for code page 1251.
                    encoding = Encoding.GetEncoding(Regex.Replace(response.CharacterSet, "\"", ""));
                    if (encoding.CodePage == 28591)
                        encoding = Encoding.GetEncoding(1251);
                }
                catch (ArgumentException exception)
                {
                    LogHelper.LogError(exception,
                        string.Format("Failed to determine the encoding from the line \"{0}\".",
                            response.CharacterSet));
                }
            }

            return new StreamReader(responseStream, encoding);
        }


        /// <summary>
        /// Записываем тело запроса и его тип в поток запроса
        /// </summary>
        /// <param name="webRequest"></param>
        /// <param name="requestBody"></param>
        public static void WriteRequestBody(WebRequest webRequest, RequestBody requestBody)
        {
            // A null body writes nothing and leaves ContentType and ContentLength untouched, so a
            // plain GET passes null.
            if (requestBody == null)
            {
                return;
            }

            webRequest.ContentType = requestBody.ContentType;
            // ContentLength has to be set before GetRequestStream is called; the platform rejects
            // changes once the request stream is open.
            webRequest.ContentLength = requestBody.Content
                .Length;

            // Оправляем данные
            var stream = webRequest.GetRequestStream();
            stream.Write(requestBody.Content, 0, requestBody.Content
                .Length);
            // Closing the stream completes the body, and this has to happen before GetResponse,
            // which is why both PerformCgiRequest and GetStream call this method first.
            stream.Close();
        }

        /// <summary>
        /// Получаем все куки и добавляем их в коллекцию
        /// </summary>
        /// <param name="httpWebRequest"></param>
        /// <param name="cookies"></param>
        private static void FillCookieCollection(HttpWebResponse httpWebRequest,
            List<Cookie> cookies)
        {
            if (cookies != null)
            {
                // Читаем все куки
                cookies.AddRange(httpWebRequest.Cookies.Cast<Cookie>());
            }
        }

        /// <summary>
        /// Получаем заголовки и добавляем их в коллекцию
        /// </summary>
        /// <param name="httpWebRequest"></param>
        /// <param name="headers"></param>
        private static void FillHeadersCollection(HttpWebResponse httpWebRequest,
            Dictionary<string, string> headers)
        {
            if (headers != null)
            {
                foreach (var item in httpWebRequest.Headers)
                {
                    // Names go in with Add, so a caller dictionary that already holds one of the
                    // names throws ArgumentException, which PerformCgiRequest logs and, depending
                    // on the flag, rethrows wrapped.
                    headers.Add(item.ToString(), httpWebRequest.Headers[item.ToString()]);
                }
            }
        }


        /// <summary>
        /// Выполняем запрос, где протокол пофигу, и результат получаем в виде строки
        /// </summary>
        /// <param name="webRequest"></param>
        /// <param name="requestBody"></param>
        /// <param name="headers"></param>
        /// <param name="cookieCollection"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        private TResult PerformCgiRequest<TResult>(WebRequest webRequest,
            RequestBody requestBody, Dictionary<string, string> headers,
            List<Cookie> cookieCollection, Func<HttpWebResponse, TResult> func) where TResult : class
        {
            try
            {
                WriteRequestBody(webRequest, requestBody);
                using (var webResponse = (HttpWebResponse) webRequest.GetResponse()
 )
                {
                    FillHeadersCollection(webResponse, headers);
                    FillCookieCollection(webResponse, cookieCollection);
                    // The converter runs inside the using block because it reads the response
                    // stream, which is gone once the response is disposed; a null converter yields
                    // null after headers and cookies are copied.
                    return func == null ? null : func(webResponse);
                }
            }
            catch (Exception ex)
            {
                // Костыль, ибо некоторые CGI отдают странные ошибки при авторизации
                if (ex is WebException && ex.ToString()
                        .Contains("401"))
                    throw new CgiCommandExecutorException("Authorisation Error", new UnauthorizedException());
                else
                    LogHelper.LogError(ex, "Error executing a CGI request");

                // Reached only for errors other than a 401 WebException, which was rethrown above
                // as an authorisation error. Example: a timeout with the flag false is logged and
                // falls through to return null.
                if (f_IsExceptedOnError)
                    throw new CgiCommandExecutorException(
                        string.Format("Error executing a CGI command: \"{0}\"", webRequest.RequestUri), ex);
            }
            finally
            {
                // Runs after success and failure alike, once the response has been disposed.
                webRequest.Abort();
            }

            return null;
        }


        public string GetString(WebRequest webRequest, RequestBody requestBody = null,
            Dictionary<string, string> headers = null, List<Cookie> cookieCollection = null)
        {
            return PerformCgiRequest(webRequest, requestBody, headers, cookieCollection, fResponseAsString);
        }

        public byte[] GetBytes(WebRequest webRequest, RequestBody requestBody = null,
            Dictionary<string, string> headers = null, List<Cookie> cookieCollection = null)
        {
            return PerformCgiRequest(webRequest, requestBody, headers, cookieCollection, fResponseAsByteArray);
        }

        public Stream GetStream(WebRequest webRequest, RequestBody requestBody = null,
            Dictionary<string, string> headers = null, List<Cookie> cookieCollection = null)
        {
            // Unlike the other readers, this skips PerformCgiRequest: exceptions reach the caller
            // unwrapped and the request is not aborted. The caller owns the returned stream and
            // must close it.
            WriteRequestBody(webRequest, requestBody);
            var httpWebResponse = (HttpWebResponse) webRequest.GetResponse();
            return httpWebResponse.GetResponseStream();
        }

        private string fResponseAsString(HttpWebResponse response)
        {
            return fGetStreamReader(response)
                .ReadToEnd();
        }

        private byte[] fResponseAsByteArray(HttpWebResponse response)
        {
            using (var responseStream = response.GetResponseStream())
            using (var memoryStream = new MemoryStream())
            {
                if (responseStream == null)
                {
                    throw new NoNullAllowedException("responseStream");
                }

                responseStream.CopyTo(memoryStream);

                return memoryStream.ToArray();
            }
        }

        public List<string> GetLines(WebRequest webRequest, RequestBody requestBody = null,
            Dictionary<string, string> headers = null, List<Cookie> cookieCollection = null)
        {
            // At most 2999 lines come back; a longer body makes fGetResponseAsString throw, which
            // PerformCgiRequest turns into an exception or null according to the flag.
            return PerformCgiRequest(webRequest, requestBody, headers, cookieCollection, fGetResponseAsString);
        }

        public Dictionary<string, string> GetResponseHeaders(WebRequest webRequest,
            RequestBody requestBody)
        {
            var headers = new Dictionary<string, string>();

            // The body is read and discarded, and only the response headers are returned; a
            // swallowed failure leaves the dictionary empty.
            PerformCgiRequest(webRequest, requestBody, headers, null, fResponseAsString);

            return headers;
        }

        public Dictionary<String, String> GetHeaders(WebRequest webRequest,
            RequestBody requestBody = null, Dictionary<string, string> headers = null,
            List<Cookie> cookieCollection = null)
        {
            // The headers argument receives the HTTP response headers, while the returned
            // dictionary is parsed from the body lines.
            var res = GetLines(webRequest, requestBody, headers, cookieCollection);
            if (res == null)
                return null;

            var result =
                new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            foreach (var valueString in res)
            {
                // Splits at the last '=', so "a=b=c" gives key "a=b" and value "c"; lines with no
                // '=' are skipped.
                var ind = valueString.LastIndexOf('=');
                if (ind != -1)
                {
                    var key = valueString.Substring(0, ind)
                        .Trim();
                    var value = valueString.Substring(ind + 1, valueString.Length - ind - 1)
                        .Trim();
                    // Keys compare case-insensitively, so "Name=1" and "name=2" in one body make
                    // Add throw ArgumentException, which nothing here catches.
                    result.Add(key, value);
                }
            }

            return result;
        }

        private List<string> fGetResponseAsString(HttpWebResponse response)
        {
            var stringReader = fGetStreamReader(response);
            var line = stringReader.ReadLine();
            var values = new List<string>();
            while (line != null)
            {
                values.Add(line);
                // The check follows the Add, so the 3000th line throws: a body of exactly 3000
                // lines fails, while 2999 lines pass.
                if (values.Count == 3000)
                {
                    throw new DataSizeOutOfRangeException("Too big answer to the CGI command");
                }

                line = stringReader.ReadLine();
            }

            return values;
        }
    }
}
