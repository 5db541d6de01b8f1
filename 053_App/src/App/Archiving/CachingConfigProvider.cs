/*
 * Wraps another single-user config provider. It serves the config from a local cache when the
 * stored hash for that config and user matches the hash the inner provider reports; otherwise it
 * fetches the config from the inner provider and refreshes both caches. Config loads are
 * serialized per local server through a named semaphore. The user's password hash is kept out of
 * the cached copy and put back from the login data on the way out. The other calls go straight to
 * the inner provider.
 */
extern alias a010;
namespace App.Archiving {
    using System;
    using System.Collections.Generic;
    using Gardalor;
    using Gardalor.ClientServer;
    using Gardalor.Config;
    using Gardalor.Config.ConfigHash;
    using Gardalor.ConfigProviding;
    using SingleUserConfigHash = a010::Gardalor.Config.ConfigHash.SingleUserConfigHash;

    public class CachingConfigProvider : ISingleUserConfigProvider {
        private readonly ISingleUserConfigProvider innerProvider;
        private readonly ISingleUserConfigHashCache hashCache;
        private readonly ISingleUserConfigCache configCache;
        private readonly ServerUrls serverUrls;
        private readonly AuthInfo authInfo;
        public CachingConfigProvider(ISingleUserConfigProvider provider, ISingleUserConfigHashCache configHashCache, ISingleUserConfigCache localConfigCache, ServerUrls server, AuthInfo auth) {
            this.configCache = localConfigCache;
            this.innerProvider = provider;
            this.hashCache = configHashCache;
            this.serverUrls = server;
            this.authInfo = auth;
        }
        public SingleUserConfigHash GetSingleUserConfigHash() {
            return innerProvider.GetSingleUserConfigHash();
        }
        public CommonConfig GetSingleUserConfig(ClientsConfigPriority pri = ClientsConfigPriority.normal) {
            var localServerIdentificator = this.GetLocalServerIdentificator(serverUrls.LocalUrl);
            // A named semaphore with one slot is shared by every process on the machine that
            // builds the same name, so only one config load runs at a time per local host and
            // port. The value 8080 is passed as the port fallback argument.
            var onlyOneConfigAtTimeSemaphore = new System.Threading.Semaphore(1, 1, localServerIdentificator);

            // The wait is outside the try, so a failed wait never reaches the Release in finally.
            onlyOneConfigAtTimeSemaphore.WaitOne();

            try {
                return this.OnGetSingleUserConfig(pri);
            } catch ( Exception ) {
                // Any failure, including one from the fallback fetch below, surfaces as this
                // exception with a localized message, and the original exception is not attached.
                throw new ConfigProviderException(LocalizedMessages.ConfigStrings.ConfigMessages.UserConfigNotLoaded());
            } finally {
                onlyOneConfigAtTimeSemaphore.Release();
            }
        }
        public void SaveVideowallConfig(a010::Gardalor.ClientServer.Videowall.VideowallConfig config) {
            innerProvider.SaveVideowallConfig(config);
        }
        public byte[] GetPlan(Guid planId) {
            return innerProvider.GetPlan(planId);
        }
        public List<Guid> GetNonExistedPlans(List<Guid> plansIds) {
            return innerProvider.GetNonExistedPlans(plansIds);
        }
        public a010::Gardalor.ClientServer.Videowall.VideowallConfig GetVideowallConfig() {
            return innerProvider.GetVideowallConfig();
        }
        private CommonConfig OnGetSingleUserConfig(ClientsConfigPriority pri) {
            CommonConfig clientConfig = null;

            try {
                var hash = this.GetSingleUserConfigHash();

                // On a hit only the hash comes from the inner provider; the config itself is read
                // from the local cache.
                if (this.hashCache.GetConfigHash(hash.ConfigId, hash.UserId).Equals(hash.HashString)) {

                    clientConfig = GetLocalConfig(hash.ConfigId, hash.UserId);

                    return clientConfig;
                }

                clientConfig = innerProvider.GetSingleUserConfig(pri);
                // The hash is stored under the fetched config's Id together with the user from the
                // hash.
                hashCache.SaveConfigHash(hash.HashString, clientConfig.Id, hash.UserId);

                this.SaveConfigLocally(clientConfig);
            } catch (Exception) {
                // If the cached path fails before a config is in hand, the config is fetched again
                // from the inner provider. If a later step such as saving fails, the config
                // already fetched is kept and returned.
                if (clientConfig == null) {
                    clientConfig = innerProvider.GetSingleUserConfig(pri);
                }
            }

            return clientConfig;
        }
        private void SaveConfigLocally(CommonConfig config) {
            var user = config.GetUserByName(authInfo.UserName);
            if ((user != null)) {
                // The password hash is blanked only for the write, so the cache never holds it. It
                // is then set back from authInfo.Password on the object returned to the caller.
                user.PassHash = string.Empty;
            }

            configCache.SaveConfig(config);

            if ((user != null)) {
                user.PassHash = authInfo.Password;
            }
        }
        private CommonConfig GetLocalConfig(Guid id, Guid userId) {
            var clientConfig = configCache.GetConfig(id, userId);
            var user = clientConfig.GetUserByName(authInfo.UserName);

            if ((user != null)) {
                // Cached copies lack the password hash, so it is restored from the login data
                // before the config is returned.
                user.PassHash = authInfo.Password;
            }

            return clientConfig;
        }
        private string GetLocalServerIdentificator(string url) {
            string host = Gardalor.Util.UrlHelper.GetHostFromUrl(url);
            int port = Gardalor.Util.UrlHelper.GetPortFromUrl(url, 8080);

            return $"host={host},port={port}";
        }
    }
}
