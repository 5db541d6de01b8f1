using System;
using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
	/// <summary>
	/// The stored settings of one server: the shared config as this server holds it.
	/// </summary>
	[Serializable]
	public class SingleServerConfig
	{
		public SingleServerConfig()
		{
		}

		public SingleServerConfig(object commonConfig)
		{
			CommonConfig = commonConfig;
			Config = commonConfig as CommonConfig;
		}

		public object CommonConfig { get; set; }

		public CommonConfig Config { get; set; }
	}
}
