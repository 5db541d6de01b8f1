namespace AppServices
{
	/// <summary>
	/// Makes the server's ports known to the other programs on this machine.
	/// </summary>
	public interface IPortsPublisher
	{
		void SetPorts(ServerInfo2 ports);
	}
}
