/*
 * Opens an HTTP GET response stream to BaseUrl for a camera stream, escalating authentication over
 * three attempts: no credentials, a Basic Authorization header, then Digest credentials through a
 * CredentialCache. It moves on to the next attempt only when the failure's message contains "401";
 * any other failure makes _ConnectRoutine return false. On success, Response and ResponseStream
 * stay set for subclasses to read from, and _DisconnectAndFreeRoutine closes the response. Each
 * attempt aborts its own request before rethrowing, so the outer handler alone decides whether to
 * continue.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    /// <summary>
    /// Базовый класс для всех HTTP-клиентов
    /// </summary>
    [Obsolete("Устарело, переходим на HttpClient", false)]
    public abstract class HttpStreamProvider : CameraStreamBase
    {
        protected HttpWebRequest Request;
        protected HttpWebResponse Response;
        protected Stream ResponseStream;
        /// <summary>
        /// Used for both Timeout and ReadWriteTimeout: 15000 ms, tripled to 45000 ms when IsNarrow
        /// is true.
        /// </summary>
        protected int TimeoutMs;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="connectionParameters">Параметры подключения</param>
        /// <param name="subStreamParameters">Параметры подпотока</param>
        public HttpStreamProvider(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
            : base(connectionParameters, subStreamParameters)
        {
            TimeoutMs = 15000;
            if (IsNarrow)
            {
                TimeoutMs *= 3;
            }
        }
        
        protected override bool _ConnectRoutine(CancellationToken c)
        {
            try
            {
                Request = (HttpWebRequest)WebRequest.Create(BaseUrl);
                try
                {
                    // KeepAlive is off, so each connect opens a fresh connection instead of
                    // reusing a pooled one.
                    Request.KeepAlive = false;
                    Request.Method = "GET";
                    Request.UserAgent = QueryStringBuilder.UserAgent;
                    Request.Timeout = TimeoutMs;
                    Request.ReadWriteTimeout = TimeoutMs;

                    // Setting Proxy to null makes the request bypass any default proxy.
                    if (QueryStringBuilder.IsEnabled)
                        Request.Proxy = null;
                    
                    LogHelper.LogWarning("Installing the HTTP connection with the host.Get-query: " + BaseUrl);
                    Response = (HttpWebResponse)Request.GetResponse();
                    ResponseStream = Response.GetResponseStream();
                }
                catch
                {
                    // Aborting the request drops any half-open connection before the exception
                    // reaches the outer handler.
                    Request.Abort();
                    throw;
                }
                return true;
            }
            catch (Exception exp)
            {
                // An authentication failure is recognised only by "401" in the message text; any
                // other error returns false without being logged.
                if (!exp.Message.Contains("401"))
                    return false;
            }


            //пробуем отправить с параметрами Basic-авторизации
            try
            {
                Request = (HttpWebRequest)WebRequest.Create(BaseUrl);
                try
                {
                    Request.KeepAlive = false;
                    Request.Method = "GET";
                    Request.UserAgent = QueryStringBuilder.UserAgent;
                    Request.Timeout = TimeoutMs;
                    Request.ReadWriteTimeout = TimeoutMs;

                    if (QueryStringBuilder.IsEnabled)
                        Request.Proxy = null;

                    // The header is added only when the user name or password is non-empty;
                    // otherwise this attempt repeats the first one without credentials.
                    if (!String.IsNullOrEmpty(Credential.UserName) || !String.IsNullOrEmpty(Credential.Password))
                    {
                        // AuthHeaderBuilder.Encode builds the credentials token that follows
                        // "Basic " in the header.
                        var authInfo = AuthHeaderBuilder.Encode(Credential.UserName, Credential.Password);
                        Request.Headers.Add(HttpRequestHeader.Authorization, String.Format("Basic {0}", authInfo));
                    }
                    
                    LogHelper.LogWarning("Installing the HTTP connection with the host.Get-query: " + BaseUrl);
                    Response = (HttpWebResponse)Request.GetResponse();
                    ResponseStream = Response.GetResponseStream();
                }
                catch
                {
                    Request.Abort();
                    throw;
                }
                return true;
            }
            catch (Exception exp)
            {
                if (!exp.Message.Contains("401"))
                    return false;
            }

            //пробуем отправить с параметрами авторизации с попыткой Digest авторизации
            try
            {
                Request = (HttpWebRequest)WebRequest.Create(BaseUrl);
                try
                {
                    Request.KeepAlive = false;
                    Request.Method = "GET";
                    Request.UserAgent = QueryStringBuilder.UserAgent;
                    Request.Timeout = TimeoutMs;
                    Request.ReadWriteTimeout = TimeoutMs;

                    if (QueryStringBuilder.IsEnabled)
                        Request.Proxy = null;


                    if (!String.IsNullOrEmpty(Credential.UserName) || !String.IsNullOrEmpty(Credential.Password))
                    {
                        var srvUri = new Uri(BaseUrl);
                        var credentials = new CredentialCache();
                        credentials.Add(new Uri(srvUri.GetLeftPart(UriPartial.Authority)),
                            "Digest", Credential);
                        Request.Credentials = credentials;
                    }
                    
                    LogHelper.LogWarning("Installing the HTTP connection with the host.Get-query: " + BaseUrl);
                    Response = (HttpWebResponse)Request.GetResponse();
                    ResponseStream = Response.GetResponseStream();
                }
                catch
                {
                    Request.Abort();
                    throw;
                }
                return true;
            }
            catch (Exception exp)
            {
                // Only a failure of this last attempt is logged.
                LogHelper.LogException(exp, "EE2DD98E-8DC4-4A56-A2D1-4CA4452A7B21");
            }

            return false;
        }

        protected override void _DisconnectAndFreeRoutine()
        {

            // Closing the response also releases its stream and connection; the null check lets
            // disconnect be called more than once.
            if (Response != null)
            {
                Response.Close();
                Response = null;
            }
        }
    }
}
