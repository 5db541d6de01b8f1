using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PluginContracts;

// Host-side names the plate module's code calls under "AppHost".
namespace AppHost
{
    /// <summary>
    /// The module's logs, set when the server initialises the plug-in.
    /// </summary>
    internal static class PluginContext
    {
        public static Logging.Logger Logger = new Logging.Logger("AutoVPRS");

        public static Logging.Logger ReplicationLogger = new Logging.Logger("PlateDbReplication");

        public static string[] HardwareRoots = new string[0];
    }

    internal static class Services
    {
        public static Logging.Logger Logger => PluginContext.Logger;
    }

    internal static class AppLogger
    {
        public static Logging.Logger Instance => PluginContext.Logger;
    }

    /// <summary>
    /// The calls the plug-in makes on the server's plug-in host.
    /// </summary>
    internal static class MasterPluginCalls
    {
        public static LogManager GetLogManager(this IPluginRegistrar host) => new LogManager(host.GetLogFactory());

        /// <summary>
        /// The roots of the machine's drives, where hardware-key drivers and SDKs are looked for.
        /// </summary>
        public static string[] GetHardwareRoots(this IPluginRegistrar host) => Directory.GetLogicalDrives();

        public static void RegisterLicenseProvider(this IPluginRegistrar host, Guid pluginId, Logging.IPluginLicenseProvider provider)
        {
            LicenseProviders.Register(pluginId, provider);
        }
    }

    internal class LogManager
    {
        private readonly PluginLogFactory logs;

        public LogManager(PluginLogFactory logs)
        {
            this.logs = logs;
        }

        public Logging.Logger GetLogger(string name) => new Logging.Logger(logs.GetLog(name).Name);
    }

    /// <summary>
    /// Licence providers registered by plug-ins, by the plug-in they license.
    /// </summary>
    public static class LicenseProviders
    {
        private static readonly Dictionary<Guid, Logging.IPluginLicenseProvider> Providers = new Dictionary<Guid, Logging.IPluginLicenseProvider>();

        public static void Register(Guid pluginId, Logging.IPluginLicenseProvider provider)
        {
            lock (Providers)
                Providers[pluginId] = provider;
        }

        public static bool TryGet(Guid pluginId, out Logging.IPluginLicenseProvider provider)
        {
            lock (Providers)
                return Providers.TryGetValue(pluginId, out provider);
        }
    }

    /// <summary>
    /// Finds installed plug-ins: each one is a folder named by its Guid beside the plug-in assemblies
    /// (the server's plug-ins folder).
    /// </summary>
    internal static class PluginLocator
    {
        public static string GetSearchPath() => Path.GetDirectoryName(typeof(PluginLocator).Assembly.Location);

        public static string GetPluginPath(Guid pluginId)
        {
            var searchPath = GetSearchPath();
            if (!Directory.Exists(searchPath))
                return null;
            return Directory.GetDirectories(searchPath)
                .FirstOrDefault(d => Guid.TryParse(Path.GetFileName(d), out var id) && id == pluginId);
        }

        public static bool IsPluginInstalled(Guid pluginId) => GetPluginPath(pluginId) != null;
    }

    /// <summary>
    /// Settings as XML, to a stream or a file.
    /// </summary>
    internal static class SettingsSerializer
    {
        public static void Serialize<T>(Stream stream, T value)
        {
            new XmlSerializer(typeof(T)).Serialize(stream, value);
        }

        public static T Deserialize<T>(Stream stream)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public static void Serialize<T>(ref T value, string path)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            using (var stream = File.Create(path))
                Serialize(stream, value);
        }
    }
}
