using Gardalor.Config;

namespace AppServices
{
	/// <summary>
	/// The server's gateway to clients outside its network; it follows the common config.
	/// </summary>
	public abstract class NetworkInfo
	{
		public abstract void OnCommonConfigChanged(CommonConfig commonConfig);

		public abstract void Start();
	}
}
