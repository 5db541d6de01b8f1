using Gardalor;
using Gardalor.ClientServer;

namespace AppServices
{
	/// <summary>
	/// The running server as other server components see it.
	/// </summary>
	public interface IServerCore
	{
		object SettingsLock { get; }

		object MulticastServer { get; }

		ServerStates ServerState { get; }

		/// <summary>
		/// Takes the saved server state with the access; ResetState gives it back.
		/// </summary>
		ServerStateSaveable GetSaveableState(ServerStateAccess access);

		void ResetState();
	}
}
