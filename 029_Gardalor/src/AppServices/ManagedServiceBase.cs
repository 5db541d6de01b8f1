using Gardalor;
using Gardalor.ClientServer;

namespace AppServices
{
	/// <summary>
	/// Keeper of the server state and of the saved state that outlives restarts. The saved state is
	/// taken between BeginAccess and EndAccess; LoadState reads it at start, SaveIfDue writes it when
	/// it changed and the interval has passed.
	/// </summary>
	public abstract class ManagedServiceBase
	{
		public abstract ServerStates GetServerState();

		public abstract void SetServerState(ServerStates state);

		public abstract ServerStateSaveable GetSavedState();

		public abstract void BeginAccess(ServerStateAccess access);

		public abstract void EndAccess();

		public abstract void LoadState();

		public abstract void SaveIfDue(int interval);
	}
}
