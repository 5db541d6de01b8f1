using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
	/// <summary>
	/// The stored settings of one server: the shared config as this server holds it.
	/// </summary>
	public class SingleServerConfig
	{
		public CommonConfig Config { get; set; }
	}
}
