using System;
using System.Collections.Generic;
using System.Net;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    /// <summary>
    /// Writes the answer of an HTTP command: the result, or one of the fixed errors, as JSON or
    /// XML (the request's extension or format parameter), through the send function it is given.
    /// </summary>
    public class CommandResponseWriter
    {
        private readonly Action<HttpStatusCode, string> _send;
        private readonly EventUtilities.ResponseWriter _writer;

        private CommandResponseWriter(Action<HttpStatusCode, string> send, EventUtilities.ResponseWriter writer)
        {
            _send = send;
            _writer = writer;
        }

        public static CommandResponseWriter Create(Action<HttpStatusCode, string> send, Dictionary<string, string> parameters, string extension)
        {
            string format;
            if (parameters == null || !parameters.TryGetValue("format", out format))
                format = extension;
            return new CommandResponseWriter(send, EventUtilities.ResponseWriter.Create(format, System.Text.Encoding.UTF8, false));
        }

        public void WriteResult(object result) => _send(HttpStatusCode.OK, result == null ? string.Empty : _writer.Serialize(result));

        public void WriteClientNotFound() => _send(HttpStatusCode.NotFound, "Client not found");

        public void WriteInternalError() => _send(HttpStatusCode.InternalServerError, "Internal error");

        public void WriteUnknownCommand() => _send(HttpStatusCode.BadRequest, "Unknown command");

        public void WriteInvalidArguments() => _send(HttpStatusCode.BadRequest, "Invalid arguments");
    }
}
