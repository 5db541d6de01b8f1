/*
 * Contract for server configuration: builds settings from an SSL certificate, writes settings,
 * imports a single-server config and reports the server id.
 */
namespace RequestProcessors
{
	using System;
	using Gardalor;
	using Gardalor.Config;
	using Gardalor.ConfigProviding;
	using Gardalor.Security;
	using Logging;

	public interface IServerConfigurator : IAnalyticsLifecycle
	{
		void WriteServerSettings(ServerSettings settings);

		void ImportServerConfig(SingleServerConfig config);

		Guid GetServerId();

		ServerSettings CreateServerSettings(SslCertificate certificate);
	}
}
