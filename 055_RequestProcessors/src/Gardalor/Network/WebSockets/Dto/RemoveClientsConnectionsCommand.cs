/*
 * Command a server sends to drop expired remote client connections. It is built like the force-add
 * command: each instance gets a fresh request id and the RemoveClientsConnections type.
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
	internal class RemoveClientsConnectionsCommand : BaseClientCommand
	{
		public RemoveClientsConnectionsCommand(Guid serverId, List<RemoteConnectionInfo> expiredClientConnections)
		{
			RequestId = Guid.NewGuid();
			ServerId = serverId;
			ExpiredClientConnections = expiredClientConnections;
			CommandType = CommandType.RemoveClientsConnections;
		}

		public Guid ServerId { get; }
		/// <summary>
		/// The caller's list is stored by reference, so later changes the caller makes to it show
		/// up in this command.
		/// </summary>
		public List<RemoteConnectionInfo> ExpiredClientConnections { get; }
	}
}
