/*
 * Reads an analytics plan's bytes through a storage connector taken from the service host at
 * construction, opening a new storage session for each request.
 */
using System;
using Gardalor;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
	internal class AnalyticsPlanProvider : AccessRules.IAnalyticsPlanProvider, AccessRules.IAccessRule
	{
		private readonly IStorageConnector storageConnector;

		public AnalyticsPlanProvider(IAppServiceHost serviceHost)
		{
			storageConnector = serviceHost.StorageConnector();
		}

		public byte[] GetAnalyticsPlan(Guid planId)
		{
			try
			{
				return storageConnector.CreateStorageSession().GetServerSnapshot(planId);
			}
			catch (ConfigStorageException ex)
			{
				AppEnvironment.ErrorLog.LogException(ex, "EXC: Error when receiving a plan for an analytics plugin");
				// Only storage exceptions are caught and turned into null; any other exception
				// reaches the caller.
				return null;
			}
		}
	}
}
