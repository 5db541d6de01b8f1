/*
 * Reply payload to a received-messages report. It carries a ConnectionOverloadStatus under
 * "connectionOverloadStatus", which can be set through the constructor or through the public
 * setter.
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer.WebSockets;
using Logging;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
	[Serializable]
	[ClientData]
	internal class ReceivedMessagesReportResponsePayload
	{
		public ReceivedMessagesReportResponsePayload(ConnectionOverloadStatus connectionOverloadStatus)
		{
			ConnectionOverloadStatus = connectionOverloadStatus;
		}

		[JsonProperty(PropertyName = "connectionOverloadStatus")]
		public ConnectionOverloadStatus ConnectionOverloadStatus { get; set; }
	}
}
