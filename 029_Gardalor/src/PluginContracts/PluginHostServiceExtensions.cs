using System;
using System.Runtime.CompilerServices;

namespace PluginContracts
{
    /// <summary>
    /// The host services plug-ins take in Initialize: environment, log factory and settings, one set per host.
    /// </summary>
    public static class PluginHostServiceExtensions
    {
        private class Services
        {
            public readonly CdTh9gJB64knQveR4Kcs Environment = new CdTh9gJB64knQveR4Kcs(AppDomain.CurrentDomain.BaseDirectory);
            public readonly PluginLogFactory Logs = new PluginLogFactory();
            public readonly pLJ1LxJEG8k5pgjwL7cC Settings = new pLJ1LxJEG8k5pgjwL7cC();
        }

        private static readonly ConditionalWeakTable<IPluginRegistrar, Services> All = new ConditionalWeakTable<IPluginRegistrar, Services>();

        public static CdTh9gJB64knQveR4Kcs CRy54xYyBKR(this IPluginRegistrar host) => All.GetValue(host, h => new Services()).Environment;

        public static PluginLogFactory Wlx54dQPvha(this IPluginRegistrar host) => All.GetValue(host, h => new Services()).Logs;

        public static pLJ1LxJEG8k5pgjwL7cC TwY54JEUoNd(this IPluginRegistrar host) => All.GetValue(host, h => new Services()).Settings;
    }
}
