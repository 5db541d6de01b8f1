/*
 * Declares the shared default descriptor for the RTSP TCP port, 554, as a remote port entry.
 */
using Gardalor.IpDevices.NetworkPorts;
using System.Net.Sockets;

namespace Mp4Boxes
{
	public static class NetworkPortDefaults
	{
		public static readonly ArchiveReadContext.PortDescriptor RtspPort = new ArchiveReadContext.PortDescriptor(554, 554, "RtspPortName", "RtspPortComment", NetworkPortType.Remote, ProtocolType.Tcp);
	}
}
