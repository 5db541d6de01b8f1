namespace AppServices
{
	public interface IPeriodicTimer
	{
		void Start();

		void Stop();
	}
}
