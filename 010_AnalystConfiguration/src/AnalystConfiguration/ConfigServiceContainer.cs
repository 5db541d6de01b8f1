/*
 * Holds the configuration services that other components fetch through accessor methods. The
 * constructor rejects null for each of its five arguments before storing them, so the reader,
 * writer, storage connector, license provider and server config provider are never null
 * afterwards. The videowall config store and the auth config client stay null until Initialize
 * runs, which sets the store first and then builds a UserConfigReceiver around this container and
 * that store.
 */
using System;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
	internal class ConfigServiceContainer : IAppServiceHost, AccessRules.IAccessRule
	{
		private readonly ISingleServerConfigReader configReader;

		private readonly EventUtilities.ISingleServerConfigWriter serverSessions;

		private IStorageConnector storageConnector;

		private IVideowallConfigStore videowallConfigStore;

		private readonly AppEnvironment.AppSettings licenseProvider;

		private IAuthConfigClient authConfigClient;

		private readonly AppEnvironment.IPlatformSettingsProvider serverConfigProvider;

		/// <summary>
		/// Arguments are checked in order, and the first null one is named in the
		/// ArgumentNullException.
		/// </summary>
		public ConfigServiceContainer(ISingleServerConfigReader singleServerConfigReader, EventUtilities.ISingleServerConfigWriter singleServerConfigWriter, IStorageConnector storageLocationService, AppEnvironment.AppSettings productTypeServicesProvider, AppEnvironment.IPlatformSettingsProvider appConfigProvider)
		{
			if (singleServerConfigReader == null)
			{
				throw new ArgumentNullException("singleServerConfigReader");
			}
			if (singleServerConfigWriter == null)
			{
				throw new ArgumentNullException("singleServerConfigWriter");
			}
			if (storageLocationService == null)
			{
				throw new ArgumentNullException("storageLocationService");
			}
			if (productTypeServicesProvider == null)
			{
				throw new ArgumentNullException("productTypeServicesProvider");
			}
			if (appConfigProvider == null)
			{
				throw new ArgumentNullException("appConfigProvider");
			}
			SetStorageConnector(storageLocationService);
			configReader = singleServerConfigReader;
			serverSessions = singleServerConfigWriter;
			licenseProvider = productTypeServicesProvider;
			serverConfigProvider = appConfigProvider;
		}

		public ISingleServerConfigReader ConfigReader()
		{
			return configReader;
		}

		public EventUtilities.ISingleServerConfigWriter ServerSessions()
		{
			return serverSessions;
		}

		public IStorageConnector StorageConnector()
		{
			// Set once in the constructor through SetStorageConnector; nothing else in this class
			// changes it.
			return storageConnector;
		}

		private void SetStorageConnector(IStorageConnector value)
		{
			storageConnector = value;
		}

		public IVideowallConfigStore VideowallConfigStore()
		{
			// Returns null before Initialize has been called.
			return videowallConfigStore;
		}

		private void SetVideowallConfigStore(IVideowallConfigStore value)
		{
			videowallConfigStore = value;
		}

		public AppEnvironment.AppSettings LicenseProvider()
		{
			return licenseProvider;
		}

		public IAuthConfigClient AuthConfigClient()
		{
			// Null until Initialize; callers reading it earlier get no client.
			return authConfigClient;
		}

		private void SetAuthConfigClient(IAuthConfigClient value)
		{
			authConfigClient = value;
		}

		public AppEnvironment.IPlatformSettingsProvider ServerConfigProvider()
		{
			return serverConfigProvider;
		}

		/// <summary>
		/// Calling it again replaces the store with the given one and the client with a new
		/// receiver bound to that store.
		/// </summary>
		public void Initialize(IVideowallConfigStore videowallConfigStore, PeriodicTimeSync timeSync)
		{
			SetVideowallConfigStore(videowallConfigStore);
			SetAuthConfigClient(new UserConfigReceiver(this, videowallConfigStore));
		}
	}
}
