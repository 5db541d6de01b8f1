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
            public readonly PluginHostEnvironment Environment = new PluginHostEnvironment(AppDomain.CurrentDomain.BaseDirectory);
            public readonly PluginLogFactory Logs = new PluginLogFactory();
            public readonly PluginSettingsStore Settings = new PluginSettingsStore();
        }

        private static readonly ConditionalWeakTable<IPluginRegistrar, Services> All = new ConditionalWeakTable<IPluginRegistrar, Services>();

        public static PluginHostEnvironment GetEnvironment(this IPluginRegistrar host) => All.GetValue(host, h => new Services()).Environment;

        public static PluginLogFactory GetLogFactory(this IPluginRegistrar host) => All.GetValue(host, h => new Services()).Logs;

        public static PluginSettingsStore GetSettingsStore(this IPluginRegistrar host) => All.GetValue(host, h => new Services()).Settings;
    }
}
