using System;

namespace Gardalor.Network
{
	/// <summary>
	/// What the network server starts with: the id of the server it serves.
	/// </summary>
	public class ServerStartOptions
	{
		private readonly Guid _guid;

		public ServerStartOptions(Guid guid)
		{
			_guid = guid;
		}

		public Guid GetGuid()
		{
			return _guid;
		}
	}
}
