using System;

namespace Gardalor.Network
{
	/// <summary>
	/// What the network server starts with: the id of the server it serves and the server's
	/// client port from its config (0: none given).
	/// </summary>
	public class ServerStartOptions
	{
		private readonly Guid _guid;
		private readonly int _port;

		public ServerStartOptions(Guid guid, int port = 0)
		{
			_guid = guid;
			_port = port;
		}

		public int GetPort()
		{
			return _port;
		}

		public Guid GetGuid()
		{
			return _guid;
		}
	}
}
