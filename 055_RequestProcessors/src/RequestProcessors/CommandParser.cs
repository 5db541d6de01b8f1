using System;
using Gardalor.ClientServer.Rtsp.Requests;

namespace RequestProcessors
{
    /// <summary>Reads the method of an RTSP (or tunnelling HTTP) request and the body of a message.</summary>
    internal static class CommandParser
    {
        /// <summary>The text form of a message body as carried on the network.</summary>
        public const string TxtNet = "text/net";

        public static CommandTypes ToCommandType(string request)
        {
            if (string.IsNullOrEmpty(request))
                return CommandTypes.Unknown;
            var end = request.IndexOfAny(new[] { ' ', '\r', '\n' });
            var method = (end < 0 ? request : request.Substring(0, end)).Trim().ToUpperInvariant();
            switch (method)
            {
                case "OPTIONS": return CommandTypes.Options;
                case "DESCRIBE": return CommandTypes.Describe;
                case "SETUP": return CommandTypes.Setup;
                case "PLAY": return CommandTypes.Play;
                case "PAUSE": return CommandTypes.Pause;
                case "TEARDOWN": return CommandTypes.Teardown;
                case "GET_PARAMETER": return CommandTypes.GetParameter;
                case "GET": return CommandTypes.HttpGet;
                case "POST": return CommandTypes.HttpPost;
                default: return CommandTypes.Unknown;
            }
        }

        public static CommandTypes GetCommandType(string request) => ToCommandType(request);

        /// <summary>An RTSP request the session handler answers (not an HTTP tunnel request, not unknown).</summary>
        public static bool IsProcessable(string request)
        {
            var type = ToCommandType(request);
            return type != CommandTypes.Unknown && type != CommandTypes.HttpGet && type != CommandTypes.HttpPost;
        }

        /// <summary>The body of a message: what follows the blank line after the headers (the whole text when there is none).</summary>
        public static string DecodeFromText(string format, string text)
        {
            if (text == null)
                return string.Empty;
            var start = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            return start < 0 ? text : text.Substring(start + 4);
        }
    }
}
