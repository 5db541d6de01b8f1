/*
 * Factory contract that opens an archive download session to a remote address with basic
 * authorization credentials.
 */
namespace RequestProcessors
{
	using Gardalor.Config.Services;
	using Logging;
	using System;

	public interface IRemoteSessionFactory : IAnalyticsLifecycle
	{
		/// <summary>Create API-provider</summary>
		IArchiveDownloadSession OpenRemoteSession(Uri address, BasicAuthorizationCredentials credentials);
	}
}
