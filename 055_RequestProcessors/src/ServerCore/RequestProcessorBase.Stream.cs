using System;
using System.Globalization;
using System.Net;
using System.Text;
using Gardalor;

namespace ServerCore
{
    /// <summary>
    /// The parts of a multipart frame stream ("--myboundary" parts, as the clients' stream readers parse them:
    /// Content-Type, SubContent-Type realtime/archive, Timestamp, Content-Length, BinaryTimestamp, QueryId),
    /// the caller's relay cookie and credentials.
    /// </summary>
    public abstract partial class RequestProcessorBase
    {
        /// <summary>A keep-alive part: a text part with no body.</summary>
        protected static byte[] BuildKeepAliveResponse() => BuildIdlePacket();

        /// <summary>The head of a part of the given type and length, stamped with the time.</summary>
        protected static byte[] BuildGoodHttpHeader(string contentType, int length, DateTime timestamp) =>
            Encoding.ASCII.GetBytes("--myboundary\r\nContent-Type: " + contentType + "\r\n" + TimestampLines(timestamp) + "Content-Length: " + length + "\r\n\r\n");

        /// <summary>The head of a frame part of a query's stream (subType realtime or archive).</summary>
        protected static byte[] BuildRawDataChunckHeader(string contentType, string subType, int length, DateTime timestamp, Guid queryId) =>
            Encoding.ASCII.GetBytes("--myboundary\r\nContent-Type: " + contentType + "\r\nSubContent-Type: " + subType + "\r\n" + TimestampLines(timestamp) +
                "Content-Length: " + length + "\r\nQueryId: " + queryId + "\r\n\r\n");

        private static string TimestampLines(DateTime timestamp) =>
            "Timestamp: " + timestamp.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\r\nBinaryTimestamp: " + timestamp.ToBinary() + "\r\n";

        /// <summary>The relay cookie (RelayState) the client sent, or null.</summary>
        protected Cookie GetSessionCookie()
        {
            foreach (var part in (Request.Headers["Cookie"] ?? string.Empty).Split(';'))
            {
                var pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim() == "RelayState")
                    return new Cookie("RelayState", pair[1].Trim());
            }
            return null;
        }

        /// <summary>The caller's credentials (what the processor asks the server with on the caller's behalf).</summary>
        protected AuthInfo GetServer() => AuthInfo;
    }
}
