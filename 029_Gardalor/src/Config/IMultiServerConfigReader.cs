using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
	/// <summary>Reads the servers of a multi-server system.</summary>
	public interface IMultiServerConfigReader
	{
		bool ConfigExists { get; }

		IEnumerable<SecServer> Servers { get; }

		string GetServerName(Guid serverId);
	}
}
