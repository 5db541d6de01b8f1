/*
 * Builds and exposes the videowall server's storage reader, authorization checker and archive
 * server cache; every accessor returns null until Initialize runs.
 */
namespace AnalystConfiguration
{
	internal class ServiceHost : IVideowallServerContext, AccessRules.IAccessRule
	{
		private ArchiveServerCache connectionMonitor;

		private AuthorizationChecker videowallStateTracker;

		private StorageReader storageReader;

		/// <summary>
		/// ConfigObserver and ConfigDataProvider both return the same StorageReader instance.
		/// </summary>
		public IServerConfigObserver ConfigObserver()
		{
			return storageReader;
		}

		public IConfigDataProvider ConfigDataProvider()
		{
			return storageReader;
		}

		public ArchiveServerCache ConnectionMonitor()
		{
			return connectionMonitor;
		}

		private void SetConnectionMonitor(ArchiveServerCache value)
		{
			connectionMonitor = value;
		}

		public AuthorizationChecker VideowallStateTracker()
		{
			return videowallStateTracker;
		}

		private void SetVideowallStateTracker(AuthorizationChecker value)
		{
			videowallStateTracker = value;
		}

		/// <summary>
		/// Calling Initialize again replaces all three objects with new ones.
		/// </summary>
		public void Initialize(IVideowallConfigStore videowallConfigStore, ServerConnectionTracker connectionTracker, VideowallLicenseGuard licenseGuard, AppEnvironment.AppSettings settings, IConfigValidator options)
		{
			ConfigurationStore configurationStore = new ConfigurationStore(StoragePaths2.AlternatePaths, StorageLoggers.ConfigLogger());
			storageReader = new StorageReader(connectionTracker, videowallConfigStore, licenseGuard, configurationStore, options, settings);
			// Must follow the StorageReader assignment, because ConfigDataProvider() returns that
			// reader and would otherwise hand null to the checker.
			SetVideowallStateTracker(new AuthorizationChecker(ConfigDataProvider(), settings));
			SetConnectionMonitor(new ArchiveServerCache());
		}
	}
}
