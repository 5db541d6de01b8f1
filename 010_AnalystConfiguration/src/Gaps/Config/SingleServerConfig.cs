using System.Collections.Generic;
using System;
using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
	/// <summary>
	/// This server's own view of the system config.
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
        }

        public object CommonConfig { get; set; }

		public CommonConfig Config { get; set; }
	}

	public interface ISingleServerConfigReader
	{
		SingleServerConfig TryGetSingleServerConfig();

		/// <summary>This server's id, or Guid.Empty while it has no config.</summary>
		Guid TryGetServerId();
	}
}

namespace Gardalor.Config
{
	public interface ICommonConfigReader
	{
		CommonConfig GetCommonConfig();
	}
}
