using System;

namespace PluginContracts
{
    /// <summary>
    /// The other forms under which plug-ins call the host's registrations.
    /// </summary>
    public static class PluginHostExtensions
    {
        // Event types.
        public static void RegisterEventType(this IPluginRegistrar host, Type eventType) => host.RegisterEventType(eventType);

        public static void InitEventFactory(this IPluginRegistrar host, Type eventType) => host.RegisterEventType(eventType);

        public static void RegisterEvent(this IPluginRegistrar host, Type eventType) => host.RegisterEventType(eventType);

        // Analysts.
        public static void RegisterPlugin(this IPluginRegistrar host, Type analystType) => host.RegisterAnalystType(analystType);

        public static void RegisterAnalyst(this IPluginRegistrar host, Type analystType) => host.RegisterAnalystType(analystType);

        public static void RegisterVideoAnalyst(this IPluginRegistrar host, Type analystType) => host.RegisterAnalystType(analystType);

        public static void RegisterDetector(this IPluginRegistrar host, Type analystType) => host.RegisterAnalystType(analystType);

        public static void RegisterInstanceType(this IPluginRegistrar host, Type analystType) => host.RegisterAnalystType(analystType);

        public static void RegisterModule(this IPluginRegistrar host, Type analystType) => host.RegisterAnalystType(analystType);

        public static void RegisterModuleAssembly(this IPluginRegistrar host, Type analystType) => host.RegisterAnalystType(analystType);

        public static void RegisterAnalysisPlugin(this IPluginRegistrar host, Type analystType) => host.RegisterAnalystType(analystType);

        // Event processors.
        public static void RegisterType(this IPluginRegistrar host, Type eventProcessorType) => host.RegisterEventProcessorType(eventProcessorType);

        public static void Register(this IPluginRegistrar host, Type eventProcessorType) => host.RegisterEventProcessorType(eventProcessorType);

        // REST handlers.
        public static void RegisterService(this IPluginRegistrar host, object handler) => host.RegisterRequestHandler(handler);
    }
}
