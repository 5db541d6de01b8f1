using System;
using ServerCore;

namespace Gardalor.ClientServer
{
	/// <summary>
	/// The server's notice to the gateway that the common config has changed: the gateway loads
	/// and applies it again. It carries nothing beyond the request itself.
	/// </summary>
	[Serializable]
	public class GatewayApplyCommonConfigRequest : ServerRequest
	{
	}
}
