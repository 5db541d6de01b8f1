using System;

namespace G4EFVDJVMq4VsLsUOiIq
{
    /// <summary>
    /// The other forms under which plug-ins call the host's registrations.
    /// </summary>
    public static class PluginHostExtensions
    {
        public static void RegisterEventType(this wYpV9WJE9FfpD6VSlJtZ host, Type eventType) => host.HYv54fBohts(eventType);

        public static void InitEventFactory(this wYpV9WJE9FfpD6VSlJtZ host, Type eventType) => host.HYv54fBohts(eventType);

        public static void RegisterPlugin(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);

        public static void RegisterAnalyst(this wYpV9WJE9FfpD6VSlJtZ host, Type analystType) => host.StN54qb1Yxn(analystType);
    }
}
