namespace AppServices
{
	/// <summary>The channel-data controller the channel processors are started with.</summary>
	public interface IEdiChannelDataController
	{
	}
}
