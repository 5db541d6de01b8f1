using System;
using Scheduling;

namespace AppServices
{
	/// <summary>
	/// The registered command handler that a host's proxy handler resolves and forwards to, with the
	/// server's start steps.
	/// </summary>
	public interface WrappedCommandHandler
	{
		byte[] FlagData { get; set; }

		object SyncRoot { get; }

		bool IsChannelOwned(Guid channelId);

		IPeriodicTimer CreateTimer(TimeSpan interval, Schedule schedule, EventHandler handler);

		void LoadServerSettings();

		void ConnectNetworkDrives();

		void InitializeArchive();

		void StartChannels();

		void StartArchiveRecording();

		void StartExternalServices();

		void StartInitCounterResetTimer();

		void StartArchiveCounters();
	}
}
