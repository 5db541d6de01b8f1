/*
 * Works out the URL for follow-up RTSP requests from a response text. ResolveContentBase takes the
 * base from a Content-Base header, else from an absolute Content-Location, else from the caller's
 * default. It then looks for a session control URL in the SDP and falls back to Content-Location.
 * A relative result is combined with the base, and an absolute one is returned unchanged.
 */
namespace Mp4Boxes
{
    using System.Text.RegularExpressions;

    internal static class SessionUrlResolver
    {
        /// <summary>
        /// a=control counts only when it is reached from the v= line through lines that do not
        /// begin with m, so a control after a media line is ignored; lines must end in CRLF. A
        /// leading slash is dropped, so a=control:/stream1 captures stream1.
        /// </summary>
        private static readonly Regex ControlUrlRegex = new Regex(@"v\s*=\s*\d+\s*\r\n([^m]\s*=.+\r\n)*a\s*=\s*control\s*:\s*/?(?<controlUrl>[\w-\._~:/%?#\[\]@!\$&'()\+,;=]+)",
            RegexOptions.IgnoreCase);

        private static readonly Regex ContentBaseRegex = new Regex(@"Content-Base:\s+(?<contentBaseUrl>[\w-\._~:/%?#\[\]@!\$&'()\+,;=]+)",
            RegexOptions.IgnoreCase);

        private static readonly Regex ContentLocationRegex = new Regex(@"Content-Location:\s+(?<contentLocationUrl>[\w-\._~:/%?#\[\]@!\$&'()\+,;=]+)",
            RegexOptions.IgnoreCase);

        public static string ResolveContentBase(string response, string defaultBaseUrl)
        {
            if (!TryGetBaseUrl(response, out var baseUrl))
            {
                baseUrl = defaultBaseUrl;
            }

            // With neither a control URL nor a Content-Location, the base itself is the result.
            if (!TryGetControlUrl(response, out var controlUrl) && !TryGetContentLocation(response, out controlUrl))
            {
                return baseUrl;
            }

            return CombineWithBase(controlUrl, baseUrl);
        }

        private static bool TryGetBaseUrl(string response, out string baseUrl)
        {
            baseUrl = null;
            var m = ContentBaseRegex.Match(response);
            if (m.Success)
            {
                baseUrl = m.Groups["contentBaseUrl"].Value;
                return true;
            }

            // A relative Content-Location is not taken as a base, though it can still serve as the
            // control URL.
            var m1 = ContentLocationRegex.Match(response);
            if (!m1.Success) return false;

            var x = m1.Groups["contentLocationUrl"].Value;
            if (!AddressHelper.IsAbsoluteUrl(x))
            {
                return false;
            }

            baseUrl = x;
            return true;
        }


        private static bool TryGetControlUrl(string response, out string controlUrl)
        {
            controlUrl = null;
            var m = ControlUrlRegex.Match(response);
            if (!m.Success) return false;
            controlUrl = m.Groups["controlUrl"].Value;
            return true;
        }

        private static bool TryGetContentLocation(string response, out string contentLocation)
        {
            contentLocation = null;
            var m = ContentLocationRegex.Match(response);
            if (!m.Success) return false;
            contentLocation = m.Groups["contentLocationUrl"].Value;
            return true;
        }

        private static string CombineWithBase(string url, string baseUrl)
        {
            if (AddressHelper.IsAbsoluteUrl(url))
            {
                return url;
            }

            return AddressHelper.CombineUrl(baseUrl, url);
        }
    }
}
