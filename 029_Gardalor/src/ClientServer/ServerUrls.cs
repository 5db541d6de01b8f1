namespace Gardalor.ClientServer
{
	/// <summary>
	/// The two addresses of a server: the one inside its network (local) and the one from outside
	/// (external, may be empty).
	/// </summary>
	[System.Serializable]
	public class ServerUrls
	{
		public ServerUrls()
		{
		}

		public ServerUrls(string localUrl, string externalUrl = null)
		{
			LocalUrl = localUrl;
			ExternalUrl = externalUrl;
		}

		/// <summary>The URLs of a server location for the protocol (https ones for a secure protocol).</summary>
		public ServerUrls(ServerLocation location, Gardalor.Network.NetworkProtocol protocol)
			: this(location?.GetServerUrl(protocol), location?.GetExternalServerUrl(protocol))
		{
		}

		public string LocalUrl { get; set; }

		public string ExternalUrl { get; set; }

		/// <summary>The server a proxied request is meant for, when it goes through another one.</summary>
		public System.Guid DestinationServerId { get; set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(ExternalUrl) ? LocalUrl : LocalUrl + " / " + ExternalUrl;
		}
	}
}
