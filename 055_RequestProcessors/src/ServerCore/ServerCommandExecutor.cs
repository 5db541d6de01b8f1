using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Gardalor.ClientServer;

namespace ServerCore
{
    /// <summary>
    /// Sends a request to another server over its request port (029 RequestFraming, the binary client
    /// protocol, at the request's server URL) and gives back its answers; an exception it answers with is thrown.
    /// </summary>
    public static class ServerCommandExecutor
    {
        public static List<object> ExecuteServerCommand(Gardalor.ClientServer.ServerRequest request)
        {
            var url = new Uri(request.ServerUrl ?? throw new ArgumentException("The request names no server"));
            var answers = new List<object>();
            using (var client = new TcpClient(url.Host, url.Port))
            using (var stream = client.GetStream())
            {
                client.ReceiveTimeout = request.TimeoutMs;
                Gardalor.Network.RequestFraming.WriteObject(stream, request);
                while (Gardalor.Network.RequestFraming.TryReadObject(stream, out var answer))
                {
                    if (answer is Exception error)
                        throw error;
                    answers.Add(answer);
                }
            }
            return answers;
        }
    }
}
