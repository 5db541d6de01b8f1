using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Network;

namespace AppServices
{
    /// <summary>
    /// The client's connection to a server for one request of the binary client protocol: it connects
    /// to the server's request port (host and port of the request's ServerUrls, the local URL first, the
    /// external one when the local cannot be reached), writes the request in the frames of 029
    /// RequestFraming and reads the answer objects until the empty frame; an exception object is the
    /// server's refusal or failure. Also the connection settings: whether the servers are reached
    /// through a proxy server, and that proxy's URLs per destination server.
    /// </summary>
    public class ArchiveConnection : IDisposable
    {
        private const int ConnectTimeoutMs = 5000;

        private readonly ServerRequest _request;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private volatile bool _alive;

        /// <summary>Connects to the request's server and sends the request; ServerConnectionException when no URL of it answers.</summary>
        public ArchiveConnection(ServerRequest request)
        {
            _request = request;
            var urls = request.ServerUrls;
            Exception lastError = null;
            foreach (string url in new[] { urls?.LocalUrl, urls?.ExternalUrl })
            {
                Uri uri;
                if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
                    continue;
                var client = new TcpClient();
                try
                {
                    if (!client.ConnectAsync(uri.Host, uri.Port).Wait(ConnectTimeoutMs))
                        throw new TimeoutException("Connecting to " + url + " timed out");
                    _client = client;
                    break;
                }
                catch (Exception e)
                {
                    client.Close();
                    lastError = e is AggregateException && e.InnerException != null ? e.InnerException : e;
                }
            }
            if (_client == null)
                throw new ServerConnectionException("No connection to " + (urls?.ToString() ?? "the server"), lastError);
            try
            {
                _client.SendTimeout = request.TimeoutMs;
                _client.ReceiveTimeout = request.TimeoutMs;
                _stream = _client.GetStream();
                RequestFraming.WriteObject(_stream, request);
            }
            catch (IOException e)
            {
                _client.Close();
                throw new ServerConnectionException("No connection to " + urls, e);
            }
            _alive = true;
        }

        /// <summary>False once the answer has ended or the connection is gone.</summary>
        public bool IsAlive => _alive;

        /// <summary>
        /// The next answer object; null when nothing came within the request's timeout (the connection
        /// stays alive) or when the answer has ended (IsAlive is false then). The server's refusal or
        /// failure is thrown; a broken connection throws ServerConnectionException.
        /// </summary>
        public object GetNextObject()
        {
            if (!_alive)
                return null;
            try
            {
                if (!_client.Client.Poll((int)Math.Min(_request.TimeoutMs * 1000L, int.MaxValue), SelectMode.SelectRead))
                    return null;
                object answer;
                if (!RequestFraming.TryReadObject(_stream, out answer))
                {
                    _alive = false;
                    return null;
                }
                var error = answer as Exception;
                if (error != null)
                {
                    _alive = false;
                    throw error;
                }
                return answer;
            }
            catch (IOException e)
            {
                _alive = false;
                throw new ServerConnectionException("The connection to " + _request.ServerUrls + " broke", e);
            }
            catch (ObjectDisposedException)
            {
                _alive = false;
                return null;
            }
        }

        public void Dispose()
        {
            _alive = false;
            _client.Close();
        }

        /// <summary>The first answer object of the request (null when none came); the server's refusal or failure is thrown.</summary>
        public static object ReceiveObject(ServerRequest request)
        {
            using (var connection = new ArchiveConnection(request))
                return connection.GetNextObject();
        }

        /// <summary>Runs a command request on its server; a refusal or failure is thrown.</summary>
        public static void ExecuteServerCommand(ServerRequest request)
        {
            ReceiveObject(request);
        }

        /// <summary>How long a request to a server waits for its answer: shorter for a server that reserves channels fast.</summary>
        public static int GetRequestTimeout(bool useFastReservation) => useFastReservation ? FastReservationTimeoutMs : RequestTimeoutMs;

        private const int RequestTimeoutMs = 30000;

        private const int FastReservationTimeoutMs = 10000;

        private static readonly Dictionary<Guid, ServerUrls> ProxyServerUrls = new Dictionary<Guid, ServerUrls>();

        public static void SetProxyServerUrls(Guid serverId, ServerUrls proxyServerUrls)
        {
            lock (ProxyServerUrls)
            {
                if (proxyServerUrls == null)
                    ProxyServerUrls.Remove(serverId);
                else
                    ProxyServerUrls[serverId] = proxyServerUrls;
            }
        }

        public static bool IsUsedProxyForConnection()
        {
            lock (ProxyServerUrls)
                return ProxyServerUrls.Count > 0;
        }

        public static ServerUrls GetProxyServerUrls(Guid serverId)
        {
            lock (ProxyServerUrls)
                return ProxyServerUrls.TryGetValue(serverId, out var urls) ? urls : null;
        }
    }
}

namespace Gardalor.ClientServer.ClientLib
{
    /// <summary>A server could not be reached, or its connection broke while answering.</summary>
    public class ServerConnectionException : Exception
    {
        public ServerConnectionException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
