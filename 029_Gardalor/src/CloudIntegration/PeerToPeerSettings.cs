using System;

namespace Gardalor.CloudIntegration
{
	/// <summary>Peer-to-peer settings of the system: on or off, and its system id in the cloud.</summary>
	[Serializable]
	public class PeerToPeerSettings
	{
		public bool IsPeerToPeerEnabled { get; set; }

		public int SystemId { get; set; }
	}
}
