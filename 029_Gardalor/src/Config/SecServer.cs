using System;

namespace Gardalor.Config
{
	/// <summary>
	/// A server of the system: its id, name, address and HTTP port.
	/// </summary>
	public partial class SecServer
	{
		public Guid Id { get; set; }

		public string Name { get; set; }

		public string Ip { get; set; }

		public int Port { get; set; }
	}
}
