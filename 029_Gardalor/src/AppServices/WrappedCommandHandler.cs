using System;

namespace AppServices
{
	/// <summary>
	/// The registered command handler that a host's proxy handler resolves and forwards to.
	/// </summary>
	public interface WrappedCommandHandler
	{
		byte[] FlagData { get; set; }

		object SyncRoot { get; }

		bool IsChannelOwned(Guid channelId);
	}
}
