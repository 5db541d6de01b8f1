using System;
using Gardalor.Config;

namespace AppServices
{
	/// <summary>
	/// The server's SSL certificate: set up for the SSL port from the settings (false when SSL
	/// cannot run), the current certificate, and the handler told when the certificate is reset.
	/// </summary>
	public interface ISslCertificateManager
	{
		bool InitializeSsl(ServerSettings settings, int sslPort);

		SslCertificate GetCertificate();

		void SetCertificateResetHandler(Action<SslCertificate> handler);
	}
}
