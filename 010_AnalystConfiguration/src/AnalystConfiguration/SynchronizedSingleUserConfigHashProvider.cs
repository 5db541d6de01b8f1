/*
 * Computes a configuration hash for each user and serves it from a cache rooted at the application
 * data directory, keyed by config id and user id, when a value is present. Requests for the same
 * user are serialized by a per-user semaphore, while different users run in parallel. The cache is
 * cleared whenever the common config controller raises its changing event, but only after
 * Initialize has subscribed to it.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.ConfigHash;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
	internal class SynchronizedSingleUserConfigHashProvider : IUserConfigHashProvider, AccessRules.IAccessRule
	{
		private readonly IAppServiceHost serviceHost;

		private readonly SingleUserConfigHashCache configHashCache;

		private readonly ConcurrentDictionary<Guid, SemaphoreSlim> userLocks;

		private readonly ICommonConfigController commonConfigController;

		public SynchronizedSingleUserConfigHashProvider(IAppServiceHost serviceHost, ICommonConfigController commonConfigController)
		{
			this.serviceHost = serviceHost;
			userLocks = new ConcurrentDictionary<Guid, SemaphoreSlim>();
			configHashCache = new SingleUserConfigHashCache(AppEnvironment.AppPaths.GetDataDirectory());
			this.commonConfigController = commonConfigController;
		}

		public SingleUserConfigHash GetUserConfigHash(User user, string clientInfo)
		{
			// Under contention GetOrAdd may build an extra semaphore, but only the one stored in
			// the dictionary is returned, so every caller for a user waits on the same lock.
			SemaphoreSlim userLock = userLocks.GetOrAdd(user.Id, (Guid userId) => new SemaphoreSlim(1, 1));
			userLock.Wait();
			try
			{
				Guid configId = serviceHost.ConfigReader().TryGetSingleServerConfig().Config.Id;
				string cachedHash = configHashCache.GetConfigHash(configId, user.Id);
				// A null or empty cached value counts as a miss and leads to a fresh computation.
				if (!string.IsNullOrEmpty(cachedHash))
				{
					return new SingleUserConfigHash
					{
						HashString = cachedHash,
						ConfigId = configId,
						UserId = user.Id
					};
				}
				AuthInfo authInfo = user.GetAuthInfo();
				CommonConfig commonConfig = serviceHost.AuthConfigClient().GetAuthConfig(authInfo, clientInfo, true);
				if (commonConfig == null)
				{
					throw new ConfigStorageException("SynchronizedSingleUserConfighashProvider: Failed to get a single-trigge configuration.");
				}
				// Revision ids, revision number and timestamp are set to fixed values in place
				// before hashing, so the hash reflects the rest of the config and not its revision
				// metadata.
				commonConfig = ResetRevisionInfo(commonConfig);
				string hash = commonConfig.GetCommonConfigHash();
				configHashCache.SaveConfigHash(hash, commonConfig.Id, user.Id);
				return new SingleUserConfigHash
				{
					HashString = hash,
					ConfigId = commonConfig.Id,
					UserId = user.Id
				};
			}
			finally
			{
				userLock.Release();
			}
		}

		public void Initialize()
		{
			commonConfigController.CommonConfigChanging += OnCommonConfigChanging;
		}

		private void OnCommonConfigChanging(CommonConfigChangingEventArgs args)
		{
			configHashCache.ClearCache();
		}

		private CommonConfig ResetRevisionInfo(CommonConfig config)
		{
			config.PrevRevId = Guid.Empty;
			config.RevId = Guid.Empty;
			config.RevNum = 0;
			config.TimeStamp = DateTime.MinValue;
			return config;
		}
	}
}
