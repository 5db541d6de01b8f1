namespace AppServices
{
	/// <summary>
	/// Work the server starts first, before its scheduler and config load.
	/// </summary>
	public interface IEarlyStartService
	{
		void Start();
	}
}
