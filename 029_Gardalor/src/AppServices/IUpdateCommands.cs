using Gardalor.ServerUpdate;

namespace AppServices
{
	/// <summary>
	/// The server's update commands: install the package in the update folder, roll back, and
	/// the update's state.
	/// </summary>
	public interface IUpdateCommands
	{
		void InstallUpdate();

		void RollBackUpdate();

		ServerUpdateStates GetUpdateState();
	}
}
