namespace AppServices
{
	/// <summary>
	/// The work a service host runs: Handle resolves what it needs from the provider, Dispatch starts
	/// it with the request it may end the process through, Release frees it when the host stops.
	/// </summary>
	public interface CommandHandler
	{
		void Handle(ServiceProvider serviceProvider);

		void Dispatch(CommandRequest request);

		void Release();
	}
}
