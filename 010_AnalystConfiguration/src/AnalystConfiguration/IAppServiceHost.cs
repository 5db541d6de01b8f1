/*
 * Declares a host that hands out the configuration services: a session writer and reader, the
 * video wall store, the storage connector, settings, a platform settings provider and an auth
 * client. Initialize takes a config store and a time sync.
 */
using Gardalor.Common;
using Gardalor.ConfigProviding;

using AccessRules;

using EventUtilities;

namespace AnalystConfiguration
{
    internal interface IAppServiceHost : IAccessRule
    {        
        ISingleServerConfigWriter ServerSessions();

        ISingleServerConfigReader ConfigReader();

        IVideowallConfigStore VideowallConfigStore();

        IStorageConnector StorageConnector();

        AppEnvironment.AppSettings LicenseProvider();

        AppEnvironment.IPlatformSettingsProvider ServerConfigProvider();
        
        IAuthConfigClient AuthConfigClient();

        void Initialize(IVideowallConfigStore configStore, PeriodicTimeSync timeSync);
    }
}
