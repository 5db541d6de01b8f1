namespace AppServices
{
	/// <summary>
	/// The server's client ports: plain and SSL (-1 or 0 when there is none).
	/// </summary>
	public class ServerInfo2
	{
		private readonly int _port;
		private readonly int _sslPort;

		public ServerInfo2(int port, int sslPort)
		{
			_port = port;
			_sslPort = sslPort;
		}

		public int GetPort()
		{
			return _port;
		}

		public int GetSslPort()
		{
			return _sslPort;
		}

		public override string ToString()
		{
			return "port " + _port + ", SSL port " + _sslPort;
		}
	}
}
