using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PluginContracts;
using Gardalor.Common;
using Localization;

namespace CrowdCounter.Common
{
    /// <summary>
    /// Marks a type of the plug-in that travels serialized between server and clients.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct, Inherited = false)]
    public class PluginComponentAttribute : Attribute
    {
    }
}

namespace CrowdCounterPlugin
{
    /// <summary>
    /// A plug-in's named settings store: values kept by key.
    /// </summary>
    public interface ISettingsStore
    {
        string Name { get; }

        byte[] Load(string key);

        void Save(string key, byte[] data);
    }

    public interface ISettingsProvider
    {
        ISettingsStore GetStore(string name);
    }

    /// <summary>
    /// The host services the crowd counter takes in Initialize, one set per host: the host the
    /// analysts publish through, named settings stores and the plug-in's log.
    /// </summary>
    public static class CrowdCounterHostServices
    {
        private static readonly ConditionalWeakTable<IPluginRegistrar, Services> All = new ConditionalWeakTable<IPluginRegistrar, Services>();

        public static IPluginHost GetHost(this IPluginRegistrar host) => host as IPluginHost;

        public static ISettingsProvider GetSettingsProvider(this IPluginRegistrar host) => All.GetValue(host, h => new Services());

        public static ILogWriter GetLogWriter(this IPluginRegistrar host) => new LogWriter(host.GetLogFactory().GetLog("CrowdCounter").Name);

        /// <summary>
        /// The plug-in's named log, written to the process trace.
        /// </summary>
        private sealed class LogWriter : ILogWriter
        {
            public LogWriter(string name)
            {
                LoggerName = name;
            }

            public string LoggerName { get; }

            public void LogInfo(string message) => Write("INFO", message);

            public void LogWarning(string message) => Write("WARN", message);

            public void LogError(Exception exception, string message) => Write("ERROR", message + ": " + exception);

            public void LogDebug(string message) => Write("DEBUG", message);

            public void LogCritical(Exception exception, string message) => Write("CRITICAL", message + ": " + exception);

            public void LogException(Exception exception, string message) => Write("ERROR", message + ": " + exception);

            private void Write(string level, string message) => System.Diagnostics.Trace.WriteLine(LoggerName + " " + level + " " + message);
        }

        private sealed class Services : ISettingsProvider
        {
            private readonly Dictionary<string, ISettingsStore> _stores = new Dictionary<string, ISettingsStore>(StringComparer.OrdinalIgnoreCase);

            public ISettingsStore GetStore(string name)
            {
                lock (_stores)
                {
                    if (!_stores.TryGetValue(name, out var store))
                        _stores[name] = store = new Store(name);
                    return store;
                }
            }
        }

        private sealed class Store : ISettingsStore
        {
            private readonly Dictionary<string, byte[]> _values = new Dictionary<string, byte[]>();

            public Store(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public byte[] Load(string key)
            {
                lock (_values)
                    return _values.TryGetValue(key, out var data) ? data : null;
            }

            public void Save(string key, byte[] data)
            {
                lock (_values)
                    _values[key] = data;
            }
        }
    }

    /// <summary>
    /// The crowd counter's texts, from 008.
    /// </summary>
    internal static class CrowdCounterStrings
    {
        public static string PluginName() => PluginStrings.CrowdCounter.CrowdCounterPluginName;

        public static string DefaultZoneName() => PluginStrings.CrowdCounter.DefaultZoneName;

        public static string CrowdCountAlertDescription() => PluginStrings.CrowdCounter.AlertMessage;
    }
}
