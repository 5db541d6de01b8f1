using System.Net;
using System.Net.Sockets;

namespace AppServices
{
	public static class PortAllocator
	{
		/// <summary>
		/// A TCP port that is free on this machine now (the system picks it).
		/// </summary>
		public static bool TryGetFreePort(out int port)
		{
			port = 0;
			var listener = new TcpListener(IPAddress.Any, 0);
			try
			{
				listener.Start();
				port = ((IPEndPoint)listener.LocalEndpoint).Port;
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
