using System;

namespace Gardalor.Util
{
	/// <summary>
	/// Parts of a URL given with or without its scheme ("host", "host:port", "https://host:port/path").
	/// </summary>
	public static class UrlHelper
	{
		public static string GetHostFromUrl(string url)
		{
			return Parse(url).Host;
		}

		/// <summary>
		/// The port written in the URL, or defaultPort when it names none.
		/// </summary>
		public static int GetPortFromUrl(string url, int defaultPort)
		{
			var uri = Parse(url);
			return HasExplicitPort(url, uri) ? uri.Port : defaultPort;
		}

		/// <summary>
		/// The scheme of the URL ("http" when it names none).
		/// </summary>
		public static string GetNetworkProtocolFromUrl(string url)
		{
			return Parse(url).Scheme;
		}

		/// <summary>
		/// Joins a base URL and a relative path with one slash between them.
		/// </summary>
		public static string CombineUrl(string baseUrl, string relativeUrl = null)
		{
			if (string.IsNullOrEmpty(relativeUrl))
				return baseUrl;
			if (string.IsNullOrEmpty(baseUrl))
				return relativeUrl;
			return baseUrl.TrimEnd('/') + "/" + relativeUrl.TrimStart('/');
		}

		/// <summary>
		/// The WebSocket form of an HTTP URL: ws for http, wss for https (a URL without a scheme is
		/// taken as http); its path is kept, without a trailing slash.
		/// </summary>
		public static string GetWebSocketUrl(string url)
		{
			var uri = Parse(url);
			var scheme = uri.Scheme == Uri.UriSchemeHttps ? "wss" : "ws";
			return (scheme + "://" + uri.Authority + uri.PathAndQuery).TrimEnd('/');
		}

		private static Uri Parse(string url)
		{
			if (string.IsNullOrWhiteSpace(url))
				throw new ArgumentException("The URL is empty.", nameof(url));
			url = url.Trim();
			if (url.IndexOf("://", StringComparison.Ordinal) < 0)
				url = "http://" + url;
			return new Uri(url);
		}

		private static bool HasExplicitPort(string url, Uri uri)
		{
			var text = url.Trim();
			var start = text.IndexOf("://", StringComparison.Ordinal);
			var authority = start < 0 ? text : text.Substring(start + 3);
			var end = authority.IndexOfAny(new[] { '/', '?', '#' });
			if (end >= 0)
				authority = authority.Substring(0, end);
			var bracket = authority.LastIndexOf(']');
			return authority.IndexOf(':', bracket + 1) >= 0;
		}
	}
}
