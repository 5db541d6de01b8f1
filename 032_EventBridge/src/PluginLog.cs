using PluginContracts;

namespace EventBridge
{
    /// <summary>
    /// The event processor's log: the BioStar plug-in's named log.
    /// </summary>
    internal static class PluginLog
    {
        private static readonly G66krxJEfKt2cnMCrSS6 Log = new G66krxJEfKt2cnMCrSS6("Torvinix.Biostar2");

        public static G66krxJEfKt2cnMCrSS6 GetLog() => Log;
    }
}
