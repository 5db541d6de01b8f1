/*
 * Command a server builds to push its current remote client connections. The constructor stamps
 * the ForceAddClientConnections type and a fresh request id on each instance.
 */
using System;
using System.Collections.Generic;
using Gardalor.BaseSource;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.WebSockets;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
	[Serializable]
	[ClientData]
	internal class ForceAddClientConnectionsCommand : BaseClientCommand
	{
		public ForceAddClientConnectionsCommand(Guid serverId, List<RemoteConnectionInfo> currentClientConnections)
		{
			// A new Guid on every construction, so sending the same list twice still yields two
			// distinct requests.
			RequestId = Guid.NewGuid();
			ServerId = serverId;
			CurrentClientConnections = currentClientConnections;
			CommandType = CommandType.ForceAddClientConnections;
		}

		public Guid ServerId { get; }
		public List<RemoteConnectionInfo> CurrentClientConnections { get; }
	}
}
