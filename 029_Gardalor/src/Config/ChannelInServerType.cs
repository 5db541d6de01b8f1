namespace Gardalor.Config
{
	/// <summary>
	/// What a channel is on this server: its own, reserved for a failed server, replicated from
	/// another server's archive, or analysed for another server.
	/// </summary>
	public enum ChannelInServerType
	{
		Main,
		Reserved,
		Replication,
		VideoAnalytics
	}
}
