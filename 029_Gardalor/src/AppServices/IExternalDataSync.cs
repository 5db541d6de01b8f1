namespace AppServices
{
	/// <summary>
	/// Synchronization with outside data sources; started once the server has started, stopped
	/// when it stops.
	/// </summary>
	public interface IExternalDataSync
	{
		void Start();

		void Stop();
	}
}
