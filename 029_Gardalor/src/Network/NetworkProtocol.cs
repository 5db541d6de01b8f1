namespace Gardalor.Network
{
	/// <summary>
	/// How a server is talked to: plain (Tcp, Http, Plain) or secured (Https, Secure, NetTcpSslTransportSecured).
	/// </summary>
	public enum NetworkProtocol
	{
		Tcp = 0,
		Http = 1,
		Plain = 2,
		Https = 3,
		Secure = 4,
		NetTcpSslTransportSecured = 5
	}

	public static class NetworkProtocols
	{
		public static bool IsSecure(NetworkProtocol protocol)
		{
			return protocol == NetworkProtocol.Https || protocol == NetworkProtocol.Secure || protocol == NetworkProtocol.NetTcpSslTransportSecured;
		}
	}
}
