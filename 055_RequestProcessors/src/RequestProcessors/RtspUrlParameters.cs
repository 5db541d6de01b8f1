using System;
using System.Collections.Generic;

namespace RequestProcessors
{
    public static class RtspUrlParameters
    {
        /// <summary>
        /// The query parameters of a URL ("rtsp://host:port/rtsp?channelid=..&amp;mode=archive"), names compared
        /// without case, values URL-decoded; a text without '?' is read as the query itself.
        /// </summary>
        public static Dictionary<string, string> SplitToDictonary(this string url)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(url))
                return result;
            var query = url.IndexOf('?') >= 0 ? url.Substring(url.IndexOf('?') + 1) : url;
            foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = pair.IndexOf('=');
                if (eq <= 0)
                    continue;
                result[Uri.UnescapeDataString(pair.Substring(0, eq).Trim())] = Uri.UnescapeDataString(pair.Substring(eq + 1).Trim().Replace('+', ' '));
            }
            return result;
        }
    }
}

namespace Logging
{
    /// <summary>
    /// The password of an RTSP client's Basic Authorization header as the authorizer compares it: 029 AuthInfo
    /// carries it as the header gave it (plain), so both names give it back unchanged.
    /// </summary>
    internal static class CredentialCodec
    {
        public static string Decrypt(string password) => password;

        public static string GxLJEEUm8hZ(string password) => password;
    }
}

namespace RequestProcessors
{
    internal static class RequestParametersExtensions
    {
        /// <summary>
        /// A stream that restarts on the same channel resumes from the time the last one reached (the handler
        /// gives that time less 5 s): the stream's start time becomes it.
        /// </summary>
        public static void CorrectExportEnd(this RequestParameters parameters, DateTime resumeTime) => parameters.SetStartTime(resumeTime);
    }
}
