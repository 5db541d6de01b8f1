namespace Gardalor
{
	public partial class DebugServerParams
	{
		/// <summary>
		/// The largest WebSocket message a server controller receives, in megabytes (its receive
		/// buffer); 4 is the example its reader names.
		/// </summary>
		public int MaxWebSocketMessageSizeMb { get; set; } = 4;
	}
}
