using System;

namespace Gardalor.CloudIntegration
{
	/// <summary>Connection of the system to the cloud service, kept in the common config.</summary>
	[Serializable]
	public class CloudSettings
	{
		public bool IsConnected { get; set; }

		/// <summary>Set when the system was disconnected from the cloud by hand.</summary>
		public bool IsCloudManuallyDisconnected { get; set; }

		public CloudAccountCredentials CloudAccountCredentials { get; set; } = new CloudAccountCredentials();

		public PeerToPeerSettings PeerToPeerSettings { get; set; } = new PeerToPeerSettings();
	}
}
