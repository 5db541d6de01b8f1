using System;
using Gardalor.Network;

namespace Gardalor.ClientServer
{
	/// <summary>
	/// Where a server is reached: its http and https URLs, on the local network and from outside.
	/// A URL that is not known is null or empty.
	/// </summary>
	[Serializable]
	public class ServerLocation
	{
		public ServerLocation()
		{
		}

		public ServerLocation(string httpUrl, string httpExternalUrl)
		{
			HttpUrl = httpUrl;
			HttpExternalUrl = httpExternalUrl;
		}

		public ServerLocation(string httpUrl, string httpsUrl, string httpExternalUrl, string httpsExternalUrl)
		{
			HttpUrl = httpUrl;
			HttpsUrl = httpsUrl;
			HttpExternalUrl = httpExternalUrl;
			HttpsExternalUrl = httpsExternalUrl;
		}

		/// <summary>http://host:port and https://host:sslPort on the local network.</summary>
		public ServerLocation(string host, int port, int sslPort)
			: this("http://" + host + ":" + port, sslPort > 0 ? "https://" + host + ":" + sslPort : null, null, null)
		{
		}

		public string HttpUrl { get; set; }

		public string HttpsUrl { get; set; }

		public string HttpExternalUrl { get; set; }

		public string HttpsExternalUrl { get; set; }

		/// <summary>The local URL for the protocol: https when it is a secure one and known.</summary>
		public string GetServerUrl(NetworkProtocol protocol)
		{
			return NetworkProtocols.IsSecure(protocol) && !string.IsNullOrEmpty(HttpsUrl) ? HttpsUrl : HttpUrl;
		}

		/// <summary>The external URL for the protocol, or null.</summary>
		public string GetExternalServerUrl(NetworkProtocol protocol)
		{
			return NetworkProtocols.IsSecure(protocol) && !string.IsNullOrEmpty(HttpsExternalUrl) ? HttpsExternalUrl : HttpExternalUrl;
		}

		public override string ToString()
		{
			return HttpUrl + (string.IsNullOrEmpty(HttpExternalUrl) ? string.Empty : " / " + HttpExternalUrl);
		}
	}
}
