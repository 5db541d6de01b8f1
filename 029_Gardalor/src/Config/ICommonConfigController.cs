using System;

namespace Gardalor.Config
{
	/// <summary>Gives the shared config, tells when this server's config changed, and takes a critical change (the client reloads).</summary>
	public interface ICommonConfigController
	{
		CommonConfig GetCommonConfig();

		event Action ConfigOnServerChanged;

		void OnConfigChangedCritical();
	}
}
