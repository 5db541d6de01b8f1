using AppServices;

namespace CameraStreamsStatistics
{
	/// <summary>
	/// The gateway's service description for the host: its service name.
	/// </summary>
	internal class HostIdentity : ServiceProcessDescription
	{
		public HostIdentity(string name) : base(name)
		{
			SetDisplayName(name);
		}
	}
}
