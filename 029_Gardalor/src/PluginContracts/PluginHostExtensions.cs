using System;

namespace PluginContracts
{
    /// <summary>
    /// The other forms under which plug-ins call the host's registrations.
    /// </summary>
    public static class PluginHostExtensions
    {
        // Event types.
        public static void RegisterEventType(this wYpV9WJE9FfpD6VSlJtZ host, Type eventType) => host.HYv54fBohts(eventType);

        public static void InitEventFactory(this wYpV9WJE9FfpD6VSlJtZ host, Type eventType) => host.HYv54fBohts(eventType);

        public static void RegisterEvent(this wYpV9WJE9FfpD6VSlJtZ host, Type eventType) => host.HYv54fBohts(eventType);

        // Analysts.
        public static void RegisterPlugin(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);

        public static void RegisterAnalyst(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);

        public static void RegisterVideoAnalyst(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);

        public static void RegisterDetector(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);

        public static void RegisterInstanceType(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);

        public static void RegisterModule(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);

        public static void RegisterModuleAssembly(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);

        public static void RegisterAnalysisPlugin(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);

        // Event processors.
        public static void RegisterType(this wYpV9WJE9FfpD6VSlJtZ host, Type eventProcessorType) => host.c5954m0prJ4(eventProcessorType);

        public static void Register(this wYpV9WJE9FfpD6VSlJtZ host, Type eventProcessorType) => host.c5954m0prJ4(eventProcessorType);

        // REST handlers.
        public static void RegisterService(this wYpV9WJE9FfpD6VSlJtZ host, object handler) => host.RegisterRequestHandler(handler);
    }
}
