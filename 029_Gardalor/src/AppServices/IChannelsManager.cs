using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace AppServices
{
	/// <summary>
	/// Keeper of the server's channels: the live list (locked by GetChannelsLock), the disabled,
	/// remote and changed ones, their start and restart, and the licence check of the channel set
	/// (CheckLicense sets the server state LicenseError when the licence does not cover it).
	/// </summary>
	public interface IChannelsManager
	{
		object GetChannelsLock();

		List<SecChannel> GetChannels();

		List<SecChannel> GetDisabledChannels();

		List<SecChannel> GetRemoteChannels();

		List<SecChannel> GetChangedChannels();

		List<SecChannel> GetChangedReplicationChannels();

		List<SecChannel> GetChangedAnalyticsChannels();

		bool IsFirstStart();

		bool IsRestartRequired();

		void SetRestartRequired(bool value);

		void StartAllChannels();

		void RestartChannels();

		void StopAllChannels();

		void ApplyChanges();

		void CheckLicense();

		void SetLicenseChangedHandler(Action handler);

		void SetRestartChannelsHandler(Action handler);
	}
}
