/*
 * Each factory returns a new loader; the two differ only in the whoami value sent with the config
 * request.
 */
namespace CydaTra
{
	internal class ConfigLoaderFactory : IConfigLoaderFactory
	{
		public IConfigLoader GetConfigLoader()
		{
			return new WebClientConfugLoader();
		}
	}

	internal class WinPhoneConfigLoaderFactory : IConfigLoaderFactory
	{
		public IConfigLoader GetConfigLoader()
		{
			return new WinPhoneConfugLoader();
		}
	}
}
