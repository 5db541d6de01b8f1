namespace AppServices
{
	/// <summary>
	/// Runs the timers created on it; timers started before the scheduler wait for its Start.
	/// </summary>
	public interface IScheduler
	{
		void Start();
	}
}
