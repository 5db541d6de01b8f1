namespace AppServices
{
	/// <summary>
	/// Work the server starts last, after the server-started event.
	/// </summary>
	public interface ILateStartService
	{
		void Start();
	}
}
