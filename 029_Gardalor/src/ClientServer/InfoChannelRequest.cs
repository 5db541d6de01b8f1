using System;

namespace Gardalor.ClientServer
{
	/// <summary>A client opens its event stream (info channel) on the server.</summary>
	[Serializable]
	public class InfoChannelRequest : ServerRequest
	{
		public InfoChannelRequest()
		{
			AuthInfo = new AuthInfo();
		}

		public InfoChannelRequest(ServerUrls serverUrls, AuthInfo authInfo, bool trustedConnection) : base(serverUrls, authInfo)
		{
			TrustedConnection = trustedConnection;
		}

		/// <summary>The client is another program (not the operator's client).</summary>
		public bool ExternalClient { get; set; }

		/// <summary>The client asked for a trusted connection.</summary>
		public bool TrustedConnection { get; set; }
	}
}
