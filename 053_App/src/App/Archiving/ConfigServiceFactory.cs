/*
 * Builds per-server configuration objects. One method creates a VideowallConfigWatcher for a
 * server connection. The other returns a CachingConfigProvider that wraps a direct ConfigProvider
 * with a hash cache stored under the app's config cache directory and a SingleUserConfigCache.
 */
namespace App.Archiving {
    
    
    partial class ConfigServiceFactory : AppServices.IConfigServiceFactory, DeviceTypes.IArchiveServerLocator {
        
        public AppServices.VideowallConfigSourceBase CreateServerConnection(global::Gardalor.AuthInfo authInfo, global::Gardalor.ClientServer.ServerUrls serverUrls) {
            return new VideowallConfigWatcher(authInfo, serverUrls);
        }
        
        public global::Gardalor.ConfigProviding.ISingleUserConfigProvider GetSingleUserConfigProvider(global::Gardalor.ClientServer.ServerUrls serverUrls, global::Gardalor.AuthInfo authInfo) {
            // Both caches are created anew on each call, so separate providers do not share cache
            // objects.
            global::Gardalor.ConfigProviding.SingleUserConfigHashCache hashCache = new global::Gardalor.ConfigProviding.SingleUserConfigHashCache(AppServices.AppPaths.GetConfigCacheDirectory());
            global::Gardalor.ConfigProviding.SingleUserConfigCache configCache = new global::Gardalor.ConfigProviding.SingleUserConfigCache();
            return new CachingConfigProvider(new global::Gardalor.ConfigProviding.ConfigProvider(serverUrls, authInfo), hashCache, configCache, serverUrls, authInfo);
        }
    }
}
