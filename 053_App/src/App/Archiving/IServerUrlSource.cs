/*
 * Keeps the list of server URL sets and lets callers add more.
 */
using System.Collections.Generic;
using Gardalor.ClientServer;
using DeviceTypes;

namespace App.Archiving;

public interface IServerUrlSource : IArchiveServerLocator
{
	void AddServerUrl(ServerUrls serverUrls);

	List<ServerUrls> GetServerUrls();
}
