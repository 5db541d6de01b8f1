using Gardalor.Config;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// The server settings as the running server holds them (its core's), for the processors that read the
    /// cached settings while ServerConfigProvider (its own file keepers) stays out of the build.
    /// </summary>
    public class RunningServerSettingsCache : IServerSettingsCache
    {
        public ServerSettings GetCachedServerSettings() => ServerCoreAccessor.GetServerSettings();
    }
}
