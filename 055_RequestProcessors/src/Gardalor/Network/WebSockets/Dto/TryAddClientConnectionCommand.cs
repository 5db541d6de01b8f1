/*
 * Command asking a server to register one client connection for a user. Like the other connection
 * commands, it gets a new request id and a fixed command type when constructed.
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Config;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
	[Serializable]
	[ClientData]
	internal class TryAddClientConnectionCommand : BaseClientCommand
	{
		public TryAddClientConnectionCommand(Guid serverId, Guid clientId, User user)
		{
			RequestId = Guid.NewGuid();
			ServerId = serverId;
			ClientId = clientId;
			User = user;
			CommandType = CommandType.TryAddClientConnection;
		}

		public Guid ServerId { get; }
		public Guid ClientId { get; }
		public User User { get; }
	}
}
