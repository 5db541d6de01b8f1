/*
 * Holds proxy and fallback endpoint settings; the shared Default disables the proxy and leaves
 * both endpoints null.
 */
using System.Net;

namespace PeerConnectionManagement
{
	public class NetworkSettings
	{
		public static readonly NetworkSettings Default;

		public bool UseProxy { get; set; }

		public IPEndPoint ProxyEndPoint { get; set; }

		public IPEndPoint FallbackEndPoint { get; set; }

		static NetworkSettings()
		{
			Default = new NetworkSettings()
			{
				UseProxy = false,
				ProxyEndPoint = null,
				FallbackEndPoint = null
			};
		}
	}
}
