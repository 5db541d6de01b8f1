/*
 * Lists the archive keys of a server's cameras and tests connections to server URLs.
 */
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.ClientServer;
using DeviceTypes;

namespace App.Archiving;

public interface IServerInfoQuery : IArchiveServerLocator
{
	List<ArchiveKey> GetCameras(Guid serverId, AuthInfo authInfo);

	bool TestConnection(ServerUrls serverUrls, AuthInfo authInfo);
}
