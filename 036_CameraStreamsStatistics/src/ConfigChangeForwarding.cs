using System;
using Gardalor.Config;

namespace CameraStreamsStatistics
{
	/// <summary>
	/// The channel provider tells of config changes as the common config reader it reads from
	/// does.
	/// </summary>
	internal partial class RtChannelsProvider
	{
		private IConfigChangeNotifier ConfigNotifier => _providerOfCommonConfig as IConfigChangeNotifier;

		public event Action ConfigOnServerChangedCritical
		{
			add { if (ConfigNotifier != null) ConfigNotifier.ConfigOnServerChangedCritical += value; }
			remove { if (ConfigNotifier != null) ConfigNotifier.ConfigOnServerChangedCritical -= value; }
		}

		public event Action ConfigOnServerChanged
		{
			add { if (ConfigNotifier != null) ConfigNotifier.ConfigOnServerChanged += value; }
			remove { if (ConfigNotifier != null) ConfigNotifier.ConfigOnServerChanged -= value; }
		}

		public bool ConfigExists => ConfigNotifier?.ConfigExists ?? _providerOfCommonConfig.GetCommonConfig() != null;
	}

	/// <summary>
	/// The request checks tell of config changes as the channels config reader they check against
	/// does.
	/// </summary>
	partial class RequestAuthorizer
	{
		private IConfigChangeNotifier ConfigNotifier => _channelsConfigReader as IConfigChangeNotifier;

		public event Action ConfigOnServerChangedCritical
		{
			add { if (ConfigNotifier != null) ConfigNotifier.ConfigOnServerChangedCritical += value; }
			remove { if (ConfigNotifier != null) ConfigNotifier.ConfigOnServerChangedCritical -= value; }
		}

		public event Action ConfigOnServerChanged
		{
			add { if (ConfigNotifier != null) ConfigNotifier.ConfigOnServerChanged += value; }
			remove { if (ConfigNotifier != null) ConfigNotifier.ConfigOnServerChanged -= value; }
		}

		public bool ConfigExists => ConfigNotifier != null && ConfigNotifier.ConfigExists;
	}
}
