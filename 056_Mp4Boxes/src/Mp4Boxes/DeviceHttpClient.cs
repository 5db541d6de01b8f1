/*
 * Opens a response stream from a device over HTTP, trying no authentication first, then Basic,
 * then Digest. Authenticate builds the URL, makes each attempt in turn and stores the stream of
 * the first request that succeeds. ResponseStream and ResponseHeaders expose that result until
 * CloseResponse releases the stream. GetResponseStream picks GET, POST or PUT from the settings
 * and stores the headers only when a request returns without throwing.
 */
using Gardalor.IpDevices.Exceptions;
using Basic.Protocols.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;


namespace Mp4Boxes
{
    public class DeviceHttpClient
    {
        private Stream _stream;
        private Dictionary<string, string> _responseHeaders;

        private readonly NetworkCredential _networkCredential;
        private readonly string _host;
        private readonly int _port;
        private readonly string _path;
        private readonly bool _useSsl;
        private readonly string _scheme;
        private readonly HttpRequestSettings _settings = new HttpRequestSettings();

        /// <summary>
        /// Used only by the PUT branch.
        /// </summary>
        private readonly IWebRequestClient _requestClient = CgiExecutorHolder.GetDefault();

        public DeviceHttpClient(string host, int port, string path, NetworkCredential networkCredential, bool useSsl, HttpRequestSettings settings = null, bool useSslForRequests = false)
        {
            _host = host;
            _port = port;
            _path = path;
            _networkCredential = networkCredential;
            // The request-level SSL flag comes from useSslForRequests; useSsl only chooses the URL
            // scheme.
            _useSsl = useSslForRequests;
            if (settings != null)
            {
                _settings = settings;
            }
            _scheme = useSsl ? "https" : "http";
        }

        public void Authenticate()
        {
            string url = string.Format("{0}://{1}:{2}{3}", new object[]
            {
                _scheme,
                _host,
                _port,
                _path
            });


            try
            {
                _stream = GetResponseStream(null, url);
                return;
            }
            catch (Exception ex)
            {
                // A 401, detected by exception type or message text, falls through to the
                // credentialed attempts. With KeepAlive set, any failure falls through.
                if (!(ex is UnauthorizedException) && !ex.Message.Contains("401") && !_settings.KeepAlive)
                {
                    throw;
                }
            }

            var uri = new Uri(url);
            var credentialCache = new CredentialCache();


            try
            {
                // With KeepAlive, the credential is passed directly. A 401 here ends with
                // UnauthorizedException, so Digest is never tried.
                if (_settings.KeepAlive)
                {
                    _stream = GetResponseStream(_networkCredential, url);
                }
                else
                {
                    // Basic is registered only if the user name or password is non-empty.
                    // Otherwise the cache stays empty and the request carries no credentials.
                    if (!string.IsNullOrEmpty(_networkCredential.UserName) ||
                        !string.IsNullOrEmpty(_networkCredential.Password))
                    {
                        // The key is scheme, host and port only, so the entry matches any path on
                        // that authority.
                        credentialCache.Add(new Uri(uri.GetLeftPart(UriPartial.Authority)), "Basic", _networkCredential);
                    }

                    _stream = GetResponseStream(credentialCache, url);
                }
                return;
            }
            catch (Exception ex)
            {
                if (!(ex is UnauthorizedException) && !ex.Message.Contains("401"))
                {
                    throw;
                }

                if (_settings.KeepAlive)
                {
                    throw new UnauthorizedException();
                }
            }


            try
            {
                if (!string.IsNullOrEmpty(_networkCredential.UserName) || !string.IsNullOrEmpty(_networkCredential.Password))
                {
                    // The cache may already hold the Basic entry. A different auth type under the
                    // same prefix is added alongside it rather than replacing it.
                    credentialCache.Add(new Uri(uri.GetLeftPart(UriPartial.Authority)), "Digest", _networkCredential);
                }

                _stream = GetResponseStream(credentialCache, url);
            }
            catch (Exception ex)
            {
                // Only failures whose message mentions 401 become UnauthorizedException; every
                // other error propagates unchanged.
                if (!ex.Message.Contains("401"))
                {
                    throw;
                }

                throw new UnauthorizedException();
            }
        }

        public void CloseResponse()
        {
            // The null check makes repeated calls harmless. Clearing the field makes
            // ResponseStream return null afterwards.
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
        }

        public Stream ResponseStream
        {
            get { return _stream; }
        }

        public Dictionary<string, string> ResponseHeaders
        {
            get { return _responseHeaders; }
        }

        #region Private members
        private Stream GetResponseStream(ICredentials credentials, string url)
        {
            Stream result = null;
            Dictionary<string, string> responseHeaders = null;
            // Any method not listed leaves the result null, and Authenticate stores that null as
            // the stream.
            switch (_settings.Method)
            {
                case HttpRequestType.Get:
                    result = HttpRequestUtils.GetStreamWithHeaders(credentials, url, out responseHeaders, _settings.KeepAlive, _useSsl);
                    break;
                case HttpRequestType.Post:
                    result = HttpRequestUtils.PostFormStreamWithHeaders(credentials, url, _settings.Body ?? string.Empty, _settings.TextEncoding, out responseHeaders, _settings.KeepAlive, null, _useSsl);
                    break;
                case HttpRequestType.Put:
                    // PUT ignores the credentials argument and always applies the stored
                    // credential, so all three attempts send the same request. The response
                    // headers stay null.
                    var requestOptions = new CgiRequestOptions(url, _useSsl);
                    requestOptions.SetCredential(_networkCredential);
                    var requestBody = new RequestBody(_settings.Body ?? string.Empty, _settings.TextEncoding) { ContentType = _settings.PostContentType };
                    result = CgiRequests.GetStreamFromOptions(_requestClient, requestOptions, requestBody);
                    break;
            }
            // Reached only when the request returned, so a failed attempt never overwrites the
            // headers of an earlier one.
            _responseHeaders = responseHeaders;
            return result;
        }
        #endregion
    }
}
