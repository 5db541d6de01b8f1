using System.Runtime.CompilerServices;
using Gardalor.Common;

namespace PluginContracts
{
    /// <summary>
    /// What a channel host gives the analysts it runs from the server: the system configuration (the
    /// channels' models, the plug-ins' settings) and the archive's event search; none unless the server
    /// sets them on the host.
    /// </summary>
    public static class ChannelHostConfiguration
    {
        private class Services
        {
            public ISystemConfiguration Configuration;
            public IArchiveService Archive;
        }

        private static readonly ConditionalWeakTable<AnalystHost, Services> All = new ConditionalWeakTable<AnalystHost, Services>();

        public static void SetConfiguration(this AnalystHost host, ISystemConfiguration configuration) => All.GetOrCreateValue(host).Configuration = configuration;

        public static void SetArchive(this AnalystHost host, IArchiveService archive) => All.GetOrCreateValue(host).Archive = archive;

        public static ISystemConfiguration GetSystemConfiguration(this AnalystHost host) => All.TryGetValue(host, out var services) ? services.Configuration : null;

        public static IArchiveService GetArchiveService(this AnalystHost host) => All.TryGetValue(host, out var services) ? services.Archive : null;
    }
}
