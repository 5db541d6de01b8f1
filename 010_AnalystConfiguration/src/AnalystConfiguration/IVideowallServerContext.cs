/*
 * Context that exposes the authorization checker, configuration observer, archive server cache and
 * data provider, all wired up by Initialize.
 */
using Gardalor.Config;

using AccessRules;

namespace AnalystConfiguration
{
    internal interface IVideowallServerContext : IAccessRule
    {
        AuthorizationChecker VideowallStateTracker();

        IServerConfigObserver ConfigObserver();

        ArchiveServerCache ConnectionMonitor();

        IConfigDataProvider ConfigDataProvider();

        /// <summary>
        /// Go by the parameter types, since several names differ from them, such as loginInfo for
        /// AppSettings.
        /// </summary>
        void Initialize(
            IVideowallConfigStore configReader,
            ServerConnectionTracker configKeeper,
            VideowallLicenseGuard videowallLicenseProtector,
            AppEnvironment.AppSettings loginInfo,
            IConfigValidator networkConfigAssembler);
    }
}
