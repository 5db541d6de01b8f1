/*
 * Reply to a try-add connection command, telling whether the client connection was added.
 */
using System;
using Gardalor.BaseSource;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
	[Serializable]
	[ClientData]
	internal class TryAddClientConnectionResponse
	{
		public TryAddClientConnectionResponse(bool isAddedClientConnection)
		{
			IsAddedClientConnection = isAddedClientConnection;
		}

		public bool IsAddedClientConnection { get; set; }
	}
}
