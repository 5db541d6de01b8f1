namespace Gardalor
{
	/// <summary>
	/// Collects the request processor types a module serves.
	/// </summary>
	public interface IRequestProcessorRegistrator
	{
		void RegisterRequestProcessor<T>() where T : class;
	}
}
