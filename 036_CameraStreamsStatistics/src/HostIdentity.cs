using AppServices;

namespace CameraStreamsStatistics
{
	/// <summary>
	/// The gateway's service description for the host: its service name.
	/// </summary>
	internal class HostIdentity : DavBqKr8qoD8Dlr7j6x
	{
		public HostIdentity(string name) : base(name)
		{
			cPIrwSZimQ(name);
		}
	}
}
