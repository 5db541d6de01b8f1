/*
 * Carries a config load's status, which defaults to Ok, and sets ServerConfig only on the
 * successful path.
 */
using System;
using System.Windows;
using CydaTra.ConfigObjects;

namespace CydaTra
{
	public class ConfigLoadedEventArgs : EventArgs
	{
		public enum StatusResult
		{
			Ok,
			Fail,
			IncorrectLogin,
			MobileDenied,
			SessionTimePeriodBan,
			SessionLimitExcess
		}

		public ServerConfig ServerConfig;
		public StatusResult Result = StatusResult.Ok;
	}


}
