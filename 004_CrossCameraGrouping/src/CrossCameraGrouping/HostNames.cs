// The host names this part calls in other forms: the plug-in host and its log/settings (029 plug-in contract),
// the module registration (029 AppServices). Each maps onto the 029 member named.
global using PluginContracts;
using System;

namespace CrossCameraGrouping
{
    internal static class InteractiveSearchHostNames
    {
        public static PluginLogFactory GetLoggerFactory(this IPluginRegistrar host) => host.GetLogFactory();

        public static PluginNamedLog CreateLogger(this PluginLogFactory factory, string name) => factory.GetLog(name);

        public static PluginSettingsStore GetConfiguration(this IPluginRegistrar host) => host.GetSettingsStore();

        // Registers an index type: serialized indexes of its FormatId are read back as this type.
        public static void NN754v69WZE(this IPluginRegistrar host, Type indexType) => Timing.MotionObjectIndexer.WUj0NMvqJe().Register(indexType);

        public static void Exception(this PluginNamedLog log, Exception exception, string message) => log.f9y57Vlv7Ml(exception, message);

        public static void Debug(this PluginNamedLog log, Exception exception, string message) => log.Ycx57EqdO0J(message + " " + exception);

        public static void Error(this PluginNamedLog log, Exception exception, string message) => log.f9y57Vlv7Ml(exception, message);

        public static void Error(this PluginNamedLog log, string message) => log.JKJ57BlyxgT(message);

        public static void LogError(this PluginNamedLog log, string message) => log.JKJ57BlyxgT(message);

        public static void Warning(this PluginNamedLog log, string message) => AppServices.Logger.GetLogger(log.Name).Warn(message);

        public static void LogWarning(this PluginNamedLog log, string message) => log.Warning(message);

        // The archive's frame search under the name 004 calls it.
        public static bool VGk5KTpTGH4(this Gardalor.Common.IArchiveService archive, Guid channelId, DateTime time, out int width, out int height, out int format,
            out int stride, out byte[] data, out DateTime? frameTime, Gardalor.Archiving.ArchiveFrameSearchDirection direction) =>
            archive.TryGetFrame(channelId, time, out width, out height, out format, out stride, out data, out frameTime, direction);

        public static void RegisterService<TService>(this AppServices.ModuleServiceRegistry services, TService instance) => services.AddInstance(instance);
    }
}
