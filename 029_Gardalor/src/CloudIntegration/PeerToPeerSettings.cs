using System;

namespace Gardalor.CloudIntegration
{
	/// <summary>Peer-to-peer settings of the system: on or off, and its system id in the cloud.</summary>
	[Serializable]
	public class PeerToPeerSettings
	{
		public bool IsPeerToPeerEnabled { get; set; }

		public int SystemId { get; set; }

		/// <summary>The user the peer-to-peer clients sign in to this system as.</summary>
		public Gardalor.Config.User PeerToPeerUser { get; set; }
	}
}
