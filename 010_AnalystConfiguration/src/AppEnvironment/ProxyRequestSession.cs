using System;
using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;

namespace AppEnvironment
{
    /// <summary>
    /// Sends a request of the binary client protocol to the server its ServerUrls name and reads
    /// the answer. The wire is the server's client connection, set in Transport: by default the
    /// server's TCP request port (029 RequestFraming) at the host and port of the request's URL;
    /// a server that cannot be reached fails the request with ConfigStorageException.
    /// </summary>
    public class ProxyRequestSession : IDisposable
    {
        /// <summary>Carries one request to its server and returns the answer objects, in order.</summary>
        public static Func<ServerRequest, IEnumerable<object>> Transport { get; set; } = SendOverRequestPort;

        private static IEnumerable<object> SendOverRequestPort(ServerRequest request)
        {
            Uri url;
            if (string.IsNullOrEmpty(request.ServerUrl) || !Uri.TryCreate(request.ServerUrl, UriKind.Absolute, out url))
                throw new ConfigStorageException("No connection to " + (request.ServerUrl ?? "the server"));
            var answers = new List<object>();
            try
            {
                using (var client = new System.Net.Sockets.TcpClient())
                {
                    if (!client.ConnectAsync(url.Host, url.Port).Wait(5000))
                        throw new TimeoutException("Connecting to " + request.ServerUrl + " timed out");
                    client.ReceiveTimeout = 30000;
                    client.SendTimeout = 30000;
                    var stream = client.GetStream();
                    Gardalor.Network.RequestFraming.WriteObject(stream, request);
                    object answer;
                    while (Gardalor.Network.RequestFraming.TryReadObject(stream, out answer))
                        answers.Add(answer);
                }
            }
            catch (Exception e) when (!(e is ConfigStorageException))
            {
                throw new ConfigStorageException("No connection to " + request.ServerUrl, e is AggregateException && e.InnerException != null ? e.InnerException : e);
            }
            return answers;
        }

        private readonly ServerRequest _request;
        private IEnumerator<object> _answers;

        public ProxyRequestSession(ServerRequest request)
        {
            _request = request;
        }

        public ServerRequest ServerRequest => _request;

        private static IEnumerable<object> Send(ServerRequest request)
        {
            var transport = Transport;
            if (transport == null)
                throw new ConfigStorageException("No connection to " + (request.ServerUrl ?? "the server"));
            return transport(request);
        }

        /// <summary>The next answer chunk, or null when the answer is complete.</summary>
        public byte[] FetchResponse()
        {
            if (_answers == null)
                _answers = Send(_request).GetEnumerator();
            return _answers.MoveNext() ? _answers.Current as byte[] : null;
        }

        /// <summary>The first answer object of the request.</summary>
        public static object ReceiveObject(ServerRequest request)
        {
            foreach (var answer in Send(request))
            {
                var error = answer as Exception;
                if (error != null)
                    throw error;
                return answer;
            }
            return null;
        }

        /// <summary>The first answer object, or null when the server could not be reached.</summary>
        public static object TryReceiveObject(ServerRequest request)
        {
            try
            {
                return ReceiveObject(request);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Runs a command request; the error it ended with, or null.</summary>
        public static Exception ExecuteServerCommand<TRequest>(TRequest request) where TRequest : ServerRequest
        {
            try
            {
                ReceiveObject(request);
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        public static object SendRequest(ServerRequest request) => TryReceiveObject(request);

        public void Dispose()
        {
            _answers?.Dispose();
        }
    }
}
