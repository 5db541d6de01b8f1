extern alias rp055;
using Gardalor;
using ChannelCommand = rp055::ServerCore.ChannelCommand;
using Gardalor.Config.ConfigProviding;
using Gardalor.RealTimeFrameProviding;

namespace App.Archiving
{
	/// <summary>
	/// Routes each channel command to the server that owns the channel, using the resolver passed
	/// to the base class.
	/// </summary>
	public class ServerChannelCommander : ServerCommandProcessor
	{
		/// <param name="authInfo">Авторизационная информация</param>
		/// <param name="resolver">экземпляр <see cref="IServerForChannelResolver"/></param>
		public ServerChannelCommander(AuthInfo authInfo,IServerForChannelResolver resolver) : base(authInfo, resolver)
		{
		}
		/// <summary>
		/// Выполнить команду реального времени
		/// </summary>
		/// <param name="command">ChannelCommand</param>
		/// <param name="autoReconnect">Авто-реконнект к серверу</param>
		public override void ExecCommand(ChannelCommand command, bool autoReconnect = true)
		{
			// The base class picks the target server; autoReconnect is passed through unchanged.
			RouteCommandByServer(command, autoReconnect);
		}
	}
}
