using System;
using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
	/// <summary>
	/// The shared config is about to change from OldCommonConfig to NewCommonConfig; a handler may
	/// refuse the change by setting CancelChange.
	/// </summary>
	[Serializable]
	public class CommonConfigChangingEventArgs : EventArgs
	{
		public CommonConfigChangingEventArgs(CommonConfig oldCommonConfig, CommonConfig newCommonConfig)
		{
			OldCommonConfig = oldCommonConfig;
			NewCommonConfig = newCommonConfig;
		}

		public CommonConfig OldCommonConfig { get; }

		public CommonConfig NewCommonConfig { get; }

		public bool CancelChange { get; set; }
	}
}
